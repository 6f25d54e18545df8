/*
 * Moves optimization files between the local disk and one S3 bucket, and reads or terminates AWS
 * Batch jobs, for a single simulation slice. Each public method first resolves the profile named
 * by the account's Username entry from the shared credentials file into the UserProfile and
 * AWSCredential fields. It then opens a client that is disposed when the method ends. S3 keys are
 * laid out as input/<user>/<slice>/... for uploads and output/<user>/<slice>/... for downloads. S3
 * clients use the profile's region, while Batch clients are fixed to USEast2. The job ID is read
 * from the first line of a local file, and StopBatchJob asks GetBatchJobStatus first, terminating
 * only a job that is RUNNING. The two classes at the end are plain containers of layer point
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Amazon;
using Amazon.S3;
using Amazon.S3.Transfer;
using Amazon.Runtime.CredentialManagement;
using Amazon.Runtime;
using System.Threading;
using Amazon.Batch;
using Amazon.Batch.Model;
using System.IO;
using Amazon.S3.Model;


namespace ObleNor
{
    /// <summary>
    /// The functionalities of the Cloud Batching facility such as uploading and downloading files and checking or stopping batch jobs.
    /// </summary>
    public class CloudOperations : BaseViewModel
    {
        /// <summary>
        /// The slice's Name is the last folder segment of both the input and the output S3 paths.
        /// </summary>
        private SimulationSliceViewModel simulationSlice;
        public SimulationSliceViewModel SimulationSlice
        {
            get { return simulationSlice; }
            set { if (Object.Equals(simulationSlice, value)) return; simulationSlice = value; RaisePropertyChanged(nameof(SimulationSlice)); }
        }
        /// <summary>
        /// The Username.Value of this account is both the credential profile name and the user
        /// segment of every S3 key.
        /// </summary>
        private AccountViewModel accountSettings;
        public AccountViewModel AccountSettings
        {
            get { return accountSettings; }
            set { if (Object.Equals(accountSettings, value)) return; accountSettings = value; RaisePropertyChanged(nameof(AccountSettings)); }
        }
        /// <summary>
        /// These two fields are overwritten through out parameters by each method's lookup, so they
        /// hold whatever profile was resolved last.
        /// </summary>
        private CredentialProfile UserProfile;
        private AWSCredentials AWSCredential;
        private SharedCredentialsFile SharedCredentialFile { get => sharedCredentialFile; set { if (Object.Equals(sharedCredentialFile, value)) return; sharedCredentialFile = value; RaisePropertyChanged(nameof(SharedCredentialFile)); } }
        /// <summary>
        /// One instance serves every call on this object, unlike AccountViewModel, which opens a
        /// new file object for each operation.
        /// </summary>
        private SharedCredentialsFile sharedCredentialFile = new SharedCredentialsFile();
        private CancellationToken cancellationToken;
        /// <summary>
        /// The same bucket holds the input/ and output/ prefixes.
        /// </summary>
        private string s3_BatchBucketName = "optimal.slope.batch";
        private EventHandler<WriteObjectProgressArgs> OnWriteObjectProgressEvent;

        /// <summary>
        /// Reaches the account through SliceItem.Project.Explorer.ViewModel, so every link in that
        /// chain must be non-null. The account is read once here, so a later replacement is not
        /// seen unless AccountSettings is reassigned.
        /// </summary>
        public CloudOperations(SimulationSliceViewModel slice)
        {
            SimulationSlice = slice;
            AccountSettings = SimulationSlice.SliceItem.Project.Explorer.ViewModel.Account;
        }

        private string S3_BatchBucketName
        {
            get { return s3_BatchBucketName; }
            set { if (string.Equals(s3_BatchBucketName, value, StringComparison.Ordinal)) return; s3_BatchBucketName = value; RaisePropertyChanged(nameof(S3_BatchBucketName)); }
        }


        /// <summary>
        /// Set by SendFileToS3; for user "user1" and slice "S1" it becomes "input/user1/S1".
        /// </summary>
        private string s3_UserInputDIR = "";
        private string S3_UserInputDIR
        {
            get { return s3_UserInputDIR; }
            set { if (string.Equals(s3_UserInputDIR, value, StringComparison.Ordinal)) return; s3_UserInputDIR = value; RaisePropertyChanged(nameof(S3_UserInputDIR)); }
        }

        private string s3_UserOutputDIR = "";
        private string S3_UserOutputDIR
        {
            get { return s3_UserOutputDIR; }
            set { if (string.Equals(s3_UserOutputDIR, value, StringComparison.Ordinal)) return; s3_UserOutputDIR = value; RaisePropertyChanged(nameof(S3_UserOutputDIR)); }
        }

        /// <summary>
        /// Returns true only after the upload completes. If the profile cannot be resolved it
        /// returns false silently; if the upload throws, it shows the error and returns false.
        /// </summary>
        public bool SendFileToS3(string inputCSVPath, string inputCSVName)
        {
            S3_UserInputDIR = "input/" + AccountSettings.Username.Value + "/" + SimulationSlice.Name;
            bool isCompleted = false;

            if (SharedCredentialFile.TryGetProfile(AccountSettings.Username.Value, out UserProfile) &&
            AWSCredentialsFactory.TryGetAWSCredentials(UserProfile, SharedCredentialFile, out AWSCredential))
            {
                // The region comes from the stored profile, which ConfigureProfile sets to
                // USEast2.
                using (var client = new AmazonS3Client(AWSCredential, UserProfile.Region))
                {
                    var fileTransferUtility =
                        new TransferUtility(client);

                    TransferUtilityUploadRequest fileTransferUtilityRequest =
                        new TransferUtilityUploadRequest
                        {
                            BucketName = S3_BatchBucketName,
                            FilePath = inputCSVPath,
                            Key = S3_UserInputDIR + "/" + inputCSVName
                        };

                    try
                    {
                        fileTransferUtility.Upload(fileTransferUtilityRequest);
                        isCompleted = true;
                    }
                    catch (Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message.ToString() + " The input files of optimization cannot be uploaded using a provided user's profile!");
                        isCompleted = false;
                    }
                }
            }
            return isCompleted;
        }

        /// <summary>
        /// Downloads every non-empty object under this slice's output prefix into
        /// downloadLocalPath, keeping the key's folder structure. Returns true if at least one file
        /// was written.
        /// </summary>
        public bool DownloadFolderFromS3(string downloadLocalPath)
        {
            S3_UserOutputDIR = "output/" + AccountSettings.Username.Value + "/" + SimulationSlice.Name;
            bool Downloading = false;

            //this forces the .NET HttpClient to use TLS 1.2 instead of 1.0
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

            if (SharedCredentialFile.TryGetProfile(AccountSettings.Username.Value, out UserProfile) &&
                   AWSCredentialsFactory.TryGetAWSCredentials(UserProfile, SharedCredentialFile, out AWSCredential))
            {
                using (var client = new AmazonS3Client(AWSCredential, UserProfile.Region))
                {
                    ListObjectsRequest request = new ListObjectsRequest();
                    request.BucketName = S3_BatchBucketName;
                    if (S3_UserOutputDIR != "")
                    {
                        // The trailing slash keeps the listing inside this slice's folder, so
                        // slice "S1" does not also match keys under "S10".
                        request.Prefix = S3_UserOutputDIR + "/";
                    }

                    // A failure while listing or fetching ends the loop with no message, and the
                    // result reflects only the files already written.
                    try
                    {
                        // The full path with a trailing separator serves as the containment bound
                        // for the StartsWith check below.
                        string localFolder = Path.GetFullPath(downloadLocalPath + "\\");
                        foreach (S3Object s3Object in client.ListObjects(request).S3Objects)
                        {
                            GetObjectRequest objectRequest = new GetObjectRequest();
                            objectRequest.BucketName = S3_BatchBucketName;
                            objectRequest.Key = s3Object.Key;

                            // Each listed object is fetched, but only objects with a positive size
                            // are written, so zero-byte keys such as folder markers produce no
                            // file.
                            GetObjectResponse objectResponse = client.GetObject(objectRequest);

                            if (s3Object.Size > 0)
                            {
                                using (Stream responseStream = objectResponse.ResponseStream)
                                {
                                    try
                                    {
                                        string localFilePath = Path.GetFullPath(downloadLocalPath + "\\" + s3Object.Key);
                                        if (localFilePath.StartsWith(localFolder, StringComparison.OrdinalIgnoreCase))
                                        {
                                            objectResponse.WriteResponseStreamToFile(localFilePath);
                                            Downloading = true;
                                        }
                                    }
                                    catch
                                    {
                                        // A write failure, such as a file locked by another
                                        // program, shows a message and moves on to the next
                                        // object.
                                        System.Windows.Forms.MessageBox.Show("Close any other opened software (windows) using optimization files!");
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return Downloading;
        }

        /// <summary>
        /// Returns the job's status string, or null when the profile cannot be resolved, the ID
        /// file does not exist, or DescribeJobs returns no job for the ID.
        /// </summary>
        public string GetBatchJobStatus(string jobIDFilePath)
        {
            string currentStatus = null;
            if (SharedCredentialFile.TryGetProfile(AccountSettings.Username.Value, out UserProfile) &&
                   AWSCredentialsFactory.TryGetAWSCredentials(UserProfile, SharedCredentialFile, out AWSCredential))
            {
                // Batch always uses USEast2 here, whatever region the profile holds.
                using (var client = new AmazonBatchClient(AWSCredential, Amazon.RegionEndpoint.USEast2))
                {
                    if (File.Exists(jobIDFilePath))
                    {
                        string jobID = null;

                        // Retries every 100 ms, showing a message on each failed attempt, and
                        // leaves only once a first line has been read. An empty file makes First()
                        // throw, which also leads to a retry.
                        while (true)
                        {
                            try
                            {
                                jobID = File.ReadAllLines(jobIDFilePath).First();
                                break;
                            }
                            catch
                            {
                                Thread.Sleep(100);
                                System.Windows.Forms.MessageBox.Show("Optimization job's ID was not found");
                            }
                        }

                        var job = new DescribeJobsRequest
                        {
                            Jobs = new List<string> { jobID }
                        };
                        var response = client.DescribeJobs(job);
                        var jobDetail = response.Jobs;
                        try
                        {
                            // ElementAt(0) throws when no job matched the ID, and the catch turns
                            // that into null. The cast turns the SDK status constant into its
                            // text, such as "RUNNING".
                            currentStatus = (string)jobDetail.ElementAt(0).Status;
                        }
                        catch
                        {
                            currentStatus = null;
                        }
                    }
                }
            }
            return currentStatus;
        }

        /// <summary>
        /// Returns true only after a termination request has been sent for a RUNNING job. Any other
        /// status, an unresolved profile or a missing ID file gives false.
        /// </summary>
        public bool StopBatchJob(string jobIDFilePath)
        {
            bool isStopped = false;
            if (SharedCredentialFile.TryGetProfile(AccountSettings.Username.Value, out UserProfile) &&
                  AWSCredentialsFactory.TryGetAWSCredentials(UserProfile, SharedCredentialFile, out AWSCredential))
            {
                using (var client = new AmazonBatchClient(AWSCredential, Amazon.RegionEndpoint.USEast2))
                {
                    if (File.Exists(jobIDFilePath))
                    {
                        string jobID = File.ReadAllLines(jobIDFilePath).First();
                        // GetBatchJobStatus resolves the profile again and opens its own Batch
                        // client, separate from the one already open here.
                        var currnetStatus = GetBatchJobStatus(jobIDFilePath);
                        if (currnetStatus == "RUNNING" && currnetStatus != null)
                        {
                            // Jobs in any other state, such as one still queued, are left alone by
                            // this method.
                            client.TerminateJob(new TerminateJobRequest
                            {
                                JobId = jobID,
                                Reason = "Terminating job from GUI."
                            });
                            isStopped = true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }
            return isStopped;
        }
    }

    /// <summary>
    /// Layers is created in the constructor, so a new definition starts with an empty list rather
    /// than null.
    /// </summary>
    public class SlicePointsDefinition
    {
        public List<LayerPoints> Layers { get; set; }

        public SlicePointsDefinition()
        {
            Layers = new List<LayerPoints>();
        }
    }
    /// <summary>
    /// A plain data holder with no logic; unlike Layers, its two section lists start out null.
    /// </summary>
    public class LayerPoints
    {
        public string Name { get; set; }
        public double Id { get; set; }
        public List<List<double>> X_section { get; set; }
        public List<List<double>> Z_section { get; set; }
    }
}
