using System;
using System.ComponentModel;
using System.IO;
using LicenseHolder;
using Xunit;

namespace MetaLib.Tests
{
    [CollectionDefinition("Licence", DisableParallelization = true)]
    public class LicenceCollection { }

    [Collection("Licence")]
    public class LicenceTests
    {
        [Fact]
        public void EvaluationGrantsThirtyDaysFromTheFirstCheck()
        {
            string path = BrowserLicenseProvider.TrialFile;
            byte[] saved = File.Exists(path) ? File.ReadAllBytes(path) : null;
            try
            {
                File.Delete(path);
                Assert.NotNull(new PelneTec.MetaLib());
                Assert.True(File.Exists(path));

                File.WriteAllText(path, "[Evaluation]\nFirstCheck=" + DateTime.UtcNow.AddDays(-31).ToString("o") + "\n");
                Assert.Throws<LicenseException>(() => LicenseManager.Validate(typeof(PelneTec.Security)));
                File.WriteAllText(path, "[Evaluation]\nFirstCheck=" + DateTime.UtcNow.AddDays(2).ToString("o") + "\n");
                Assert.Throws<LicenseException>(() => LicenseManager.Validate(typeof(PelneTec.MetaLibDate)));
                File.WriteAllText(path, "not a settings document");
                Assert.Throws<LicenseException>(() => new PelneTec.MetaLib());
            }
            finally
            {
                if (saved == null)
                    File.Delete(path);
                else
                    File.WriteAllBytes(path, saved);
            }
        }

        [Fact]
        public void SetRegistrationInfoRefusesAKeyAndKeepsIt()
        {
            var lib = new PelneTec.MetaLib();
            Assert.False(lib.SetRegistrationInfo("user", "1234-5678"));
            Assert.Equal("user", lib.User);
            Assert.Equal("1234-5678", lib.Key);
        }
    }
}
