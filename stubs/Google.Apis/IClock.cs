// Stands in for Google.Apis.Util.IClock and its system clock.
namespace Google.Apis.Util
{
    public interface IClock
    {
        System.DateTime UtcNow { get; }
    }

    public class SystemClock : IClock
    {
        public static readonly IClock Default = new SystemClock();

        public System.DateTime UtcNow => System.DateTime.UtcNow;
    }
}
