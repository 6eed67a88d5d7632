using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P024
{
    public class ReadingValueTests
    {
        [Fact]
        public void Placeholder() { }
    }
}
