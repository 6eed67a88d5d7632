/*
 * Pairs a decimal measurement with an error flag and an error kind, all set in the constructor;
 * the implicit conversion lets a reading be used directly as a decimal.
 */
namespace Calibration_Software
{
    class DecimalReading
    {
        public enum ErrorType
        {
            Unknown,    //Error has occured but was not specified
            None,       //No Errors
            OpenCircuit, // Open Circuit, 
            CJCError,   //Error with the cold junction
        };
        private readonly decimal privateValue;
        private readonly ErrorType typeOfError;
        private bool isError;

        /// <summary>
        /// Both error arguments are optional, so passing only a value gives IsError false and
        /// TypeOfError None; the flag and the kind are stored separately and never checked against
        /// each other.
        /// </summary>
        public DecimalReading(decimal valueParameter, bool isErrorParameter = false, ErrorType typeOfErrorParameter = ErrorType.None)
        {
            privateValue = valueParameter;
            isError = isErrorParameter;
            typeOfError = typeOfErrorParameter;
        }

        public ErrorType TypeOfError
        {
            get { return typeOfError; }
        }

        public bool IsError
        {
            get { return isError; }

            private set 
            {
                isError = value;
            }
        }

        /// <summary>
        /// Returns the stored value even when IsError is true; a null reading throws
        /// NullReferenceException here.
        /// </summary>
        public static implicit operator decimal(DecimalReading value)
        {
            return value.privateValue;
        }
    }
}
