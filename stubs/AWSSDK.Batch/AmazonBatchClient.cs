// Stand-in for the AWSSDK.Batch package (AWS Batch runs jobs on other machines and is not served here).
// Only the members CloudOperations calls. This client knows no jobs: DescribeJobs answers an empty
// list and TerminateJob changes nothing.
using System;
using System.Collections.Generic;
using Amazon.Batch.Model;
using Amazon.Runtime;

namespace Amazon.Batch
{
    public class AmazonBatchClient : IDisposable
    {
        public AmazonBatchClient(AWSCredentials credentials, RegionEndpoint region)
        {
        }

        public DescribeJobsResponse DescribeJobs(DescribeJobsRequest request)
        {
            return new DescribeJobsResponse { Jobs = new List<JobDetail>() };
        }

        public TerminateJobResponse TerminateJob(TerminateJobRequest request)
        {
            return new TerminateJobResponse();
        }

        public void Dispose()
        {
        }
    }
}

namespace Amazon.Batch.Model
{
    public class DescribeJobsRequest
    {
        public List<string> Jobs { get; set; }
    }

    public class DescribeJobsResponse
    {
        public List<JobDetail> Jobs { get; set; }
    }

    public class JobDetail
    {
        public string Status { get; set; }
    }

    public class TerminateJobRequest
    {
        public string JobId { get; set; }
        public string Reason { get; set; }
    }

    public class TerminateJobResponse
    {
    }
}
