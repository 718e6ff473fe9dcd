/*
 * Checks CAir's relative humidity at two points: 25 and 18 give about 50, and equal arguments give
 * about 100.
 */
using SSim;
using Xunit;

namespace TalbeNia.Tests
{
    public class SSimTests
    {
        [Fact]
        public void AirGivesRelativeHumidity()
        {
            Assert.InRange(new CAir(25, 18).RH, 48, 52);
            Assert.InRange(new CAir(20, 20).RH, 99.5, 100.5);
        }
    }
}
