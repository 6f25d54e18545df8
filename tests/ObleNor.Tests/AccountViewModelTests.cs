/*
 * Checks that AccountViewModel writes an AWS credentials profile and then finds it, and that it
 * reports a name it cannot find. xUnit builds a new instance of the class for each test. Each
 * instance points AWSConfigs.AWSProfilesLocation at its own temporary file in the constructor, and
 * Dispose points it back and deletes the file.
 */
using System;
using System.IO;
using Amazon;
using ObleNor;
using Xunit;

namespace ObleNor.Tests
{
    public class AccountViewModelTests : IDisposable
    {
        private readonly string credentialsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".credentials");
        /// <summary>
        /// Field initializers run before the constructor body, so this still holds the user's
        /// setting when the constructor replaces it.
        /// </summary>
        private readonly string userProfilesLocation = AWSConfigs.AWSProfilesLocation;

        // The profiles go to a temporary credentials file, never to the user's own.
        public AccountViewModelTests()
        {
            AWSConfigs.AWSProfilesLocation = credentialsFile;
        }

        public void Dispose()
        {
            AWSConfigs.AWSProfilesLocation = userProfilesLocation;
            // File.Delete raises no error for a missing file, so a test that never wrote the file
            // still disposes cleanly.
            File.Delete(credentialsFile);
        }

        [Fact]
        public void ConfiguredProfileIsWrittenWithRegionAndThenFoundByCheck()
        {
            var account = new AccountViewModel();
            account.Username.Value = "tester";
            account.AccessKeyID.Value = "AKIDEXAMPLE";
            account.SecretAccessKey.Value = "secret";

            account.ConfigureProfile();

            string written = File.ReadAllText(credentialsFile);
            Assert.Contains("[tester]", written);
            Assert.Contains("AKIDEXAMPLE", written);
            Assert.Contains("us-east-2", written);

            // The check reads UsernameToCheck, not the Username used when writing.
            account.UsernameToCheck.Value = "tester";
            Assert.True(account.CheckProfile());
            Assert.Equal("The user profile is configured correctly.", account.ProfileCheckStatus);
        }

        [Fact]
        public void CheckOfAnUnknownProfileReportsItMissing()
        {
            var account = new AccountViewModel();
            account.UsernameToCheck.Value = "nobody";

            Assert.False(account.CheckProfile());
            Assert.Equal("The username does not exist!", account.ProfileCheckStatus);
        }
    }
}
