/*
 * Round-trips NorleZoOptions through Save and Load on a file in a fresh temporary folder, checking
 * that ModelScale and MotionMode come back. The second test also checks that a value saved under a
 * comma-decimal culture still loads under the default culture.
 */
using System.IO;
using Xunit;

namespace NorleZo.Tests
{
    /// <summary>
    /// Options saved on close and loaded at start.
    /// </summary>
    public class NorleZoOptionsTests
    {
        [Fact]
        public void SaveThenLoadBringsBackModelScaleAndMotionMode()
        {
            // The random folder does not exist yet and the test never creates it, so Save is
            // expected to create it. Otherwise the recursive Directory.Delete in the finally block
            // would fail.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string path = Path.Combine(folder, "NorlezoOptions.xml");
            try
            {
                NorleZoOptions saved = new NorleZoOptions { ModelScale = 2.5, MotionMode = MotionMode.GPSSimulatorNmea };
                saved.Save(path);

                NorleZoOptions loaded = new NorleZoOptions();
                loaded.Load(path);

                Assert.Equal(2.5, loaded.ModelScale);
                Assert.Equal(MotionMode.GPSSimulatorNmea, loaded.MotionMode);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ModelScaleSavedUnderACommaDecimalCultureLoadsElsewhere()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string path = Path.Combine(folder, "NorlezoOptions.xml");
            try
            {
                // Only the save runs under the comma culture. The load runs under the default
                // culture, so 2.5 survives only if Save writes it in a culture-independent form.
                CommaDecimals.Run(() => new NorleZoOptions { ModelScale = 2.5 }.Save(path));

                NorleZoOptions loaded = new NorleZoOptions();
                loaded.Load(path);

                Assert.Equal(2.5, loaded.ModelScale);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
