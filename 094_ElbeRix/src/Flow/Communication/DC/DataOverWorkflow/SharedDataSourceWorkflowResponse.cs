/*
 * Returns a SharedTable as Output plus an int TotalCount. The two are set independently, so
 * nothing forces TotalCount to equal the rows held in Output.
 */
namespace ElbeRix.Flow.Communication.DC.DataOverWorkflow
{
    public class SharedDataSourceWorkflowResponse
    {
        private ElbeRix.Flow.Communication.DC.Engine.SharedTable output;

        private int totalCount;

        public ElbeRix.Flow.Communication.DC.Engine.SharedTable Output
        {
            get { return output; }
            set { output = value; }
        }

        public int TotalCount
        {
            get { return totalCount; }
            set { totalCount = value; }
        }
    }
}
