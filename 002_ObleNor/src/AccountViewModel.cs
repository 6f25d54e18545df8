/*
 * Stores and verifies AWS credential profiles in the SDK's shared credentials file for the account
 * screen. ConfigureProfile takes a profile name, access key ID and secret key from three text
 * entries. It registers a basic profile under that name, then AddRegion reads it back and
 * registers it again with a region attached. CheckProfile and CheckUsername take a separate name
 * entry and succeed only when a profile with that name both exists and yields usable credentials.
 * CheckProfile reports the result through ProfileCheckStatus, while CheckUsername uses a message
 * box and shows nothing on success. Each method opens its own SharedCredentialsFile, so no
 * credential state is kept between calls.
 */
using Amazon;
using Amazon.Runtime;
using Amazon.Runtime.CredentialManagement;
using System;


namespace ObleNor
{
    /// <summary>
    /// The view model of the AWS credential
    /// </summary>
    public class AccountViewModel : BaseViewModel
    {
        /// <summary>
        /// Its setter compares ordinally, so a change only in letter case still counts as a new
        /// value and raises a notification.
        /// </summary>
        private string defaultUsername = "default";
        /// <summary>
        /// ConfigureProfile needs all three entries (Username, AccessKeyID, SecretAccessKey) to be
        /// non-empty, and Username.Value becomes the profile name.
        /// </summary>
        private TextEntryViewModel username = new TextEntryViewModel { Label = "Username", Units = "", Tip = "Username", Value = "" };
        private TextEntryViewModel accessKeyID = new TextEntryViewModel { Label = "Access Key ID", Units = "", Tip = "Access Key ID", Value = "" };
        private TextEntryViewModel secretAccessKey = new TextEntryViewModel { Label = "Secret Access Key", Units = "", Tip = "Secret Access Key", Value = "" };
        /// <summary>
        /// Only the two check methods read this entry, so checking a name leaves the configuration
        /// form untouched.
        /// </summary>
        private TextEntryViewModel usernameToCheck = new TextEntryViewModel { Label = "Username", Units = "", Tip = "Username to check", Value = "" };
        /// <summary>
        /// Stays empty until CheckProfile has run past its empty-name guard.
        /// </summary>
        private string profileCheckStatus = "";

        public AccountViewModel()
        {
        }

        public string DefaultUsername
        {
            get { return defaultUsername; }
            set { if (string.Equals(defaultUsername, value, StringComparison.Ordinal)) return; defaultUsername = value; RaisePropertyChanged(nameof(DefaultUsername)); }
        }

        public TextEntryViewModel Username
        {
            get { return username; }
            // The setter runs only when the whole entry object is replaced; edits to an entry's
            // Value do not pass through it.
            set { if (Object.Equals(username, value)) return; username = value; RaisePropertyChanged(nameof(Username)); }
        }

        public TextEntryViewModel AccessKeyID
        {
            get { return accessKeyID; }
            set { if (Object.Equals(accessKeyID, value)) return; accessKeyID = value; RaisePropertyChanged(nameof(AccessKeyID)); }
        }

        public TextEntryViewModel SecretAccessKey
        {
            get { return secretAccessKey; }
            set { if (Object.Equals(secretAccessKey, value)) return; secretAccessKey = value; RaisePropertyChanged(nameof(SecretAccessKey)); }
        }

        public TextEntryViewModel UsernameToCheck
        {
            get { return usernameToCheck; }
            set { if (Object.Equals(usernameToCheck, value)) return; usernameToCheck = value; RaisePropertyChanged(nameof(UsernameToCheck)); }
        }

        public string ProfileCheckStatus
        {
            get { return profileCheckStatus; }
            set { if (string.Equals(profileCheckStatus, value, StringComparison.Ordinal)) return; profileCheckStatus = value; RaisePropertyChanged(nameof(ProfileCheckStatus)); }
        }

        /// <summary>
        /// An empty name shows a message and returns false without changing ProfileCheckStatus.
        /// Otherwise the status text is rewritten and the lookup result is returned.
        /// </summary>
        public bool CheckProfile()
        {
            if (string.IsNullOrEmpty(UsernameToCheck.Value))
            {
                System.Windows.MessageBox.Show("Please specify the username to check");
                return false;
            }
            else
            {
                bool check = true;

                var credentialsFile = new SharedCredentialsFile();

                CredentialProfile profile;
                AWSCredentials awsCredentials;
                // The || short-circuits, so credential resolution runs only after a profile with
                // that name is found. A profile that exists but yields no credentials gets the
                // same "does not exist" text as a missing name.
                if (!credentialsFile.TryGetProfile(UsernameToCheck.Value, out profile) ||
                        !AWSCredentialsFactory.TryGetAWSCredentials(profile, credentialsFile, out awsCredentials))
                {
                    ProfileCheckStatus = "The username does not exist!";
                    check = false;
                }
                else
                {
                    ProfileCheckStatus = "The user profile is configured correctly.";
                    check = true;
                }
                return check;
            }

        }

        /// <summary>
        /// Does the same lookup as CheckProfile, but reports failure through a Windows Forms
        /// message box and leaves ProfileCheckStatus unchanged.
        /// </summary>
        public bool CheckUsername()
        {
            bool check = false;
            if (string.IsNullOrEmpty(UsernameToCheck.Value))
            {
                check = false;
            }

            var credentialsFile = new SharedCredentialsFile();

            CredentialProfile profile;
            AWSCredentials awsCredentials;
            if (!credentialsFile.TryGetProfile(UsernameToCheck.Value, out profile) ||
                    !AWSCredentialsFactory.TryGetAWSCredentials(profile, credentialsFile, out awsCredentials))
            {
                System.Windows.Forms.MessageBox.Show("The username does not exist!");
                check = false;
            }
            else
            {
                check = true;
            }
            return check;
        }

        /// <summary>
        /// If any of the three fields is empty, shows one message and writes nothing.
        /// </summary>
        public void ConfigureProfile()
        {
            if (string.IsNullOrEmpty(Username.Value) || string.IsNullOrEmpty(AccessKeyID.Value) || string.IsNullOrEmpty(SecretAccessKey.Value))
            {
                System.Windows.MessageBox.Show("Please fill in all fields");
                return;
            }
            var awsAccessKey = AccessKeyID.Value;
            var awsSecretKey = SecretAccessKey.Value;

            CredentialProfileOptions options = new CredentialProfileOptions()
            { AccessKey = awsAccessKey, SecretKey = awsSecretKey };

            CredentialProfile basicProfile = new CredentialProfile(Username.Value, options);

            // USEast2 is the same region that AddRegion applies afterwards.
            basicProfile.Region = Amazon.RegionEndpoint.USEast2;

            var netSDKFile = new SharedCredentialsFile();
            netSDKFile.RegisterProfile(basicProfile);

            //assign default region to the aws credential
            RegionEndpoint region = RegionEndpoint.GetBySystemName("us-east-2");
            // Reads the profile just written back from the file and registers it again with the
            // given region.
            AddRegion(Username.Value, region);
        }
        /// <summary>
        /// Looks the profile up by the Username entry's current value, not by the username
        /// argument. If no profile with that name is found, it shows a message and changes nothing.
        /// </summary>
        private void AddRegion(string username, RegionEndpoint region)
        {
            var netSDKFile = new SharedCredentialsFile();
            CredentialProfile basicProfile;
            if (netSDKFile.TryGetProfile(Username.Value, out basicProfile))
            {
                basicProfile.Region = region;
                netSDKFile.RegisterProfile(basicProfile);
            }
            else
            {
                System.Windows.MessageBox.Show("Could not configure a profile.");
            }
        }
    }
}
