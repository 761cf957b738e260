/*
 * Carries two progress percentages, one for files and one for rows, as public fields that the
 * two-argument constructor fills.
 */
namespace EvsaBex
{
    public class QueryProcessingEventArgs
    {
        public QueryProcessingEventArgs()
        { 
        }

        public QueryProcessingEventArgs(double pProgressBarFilesPercValue, double pProgressBarRowsPercValue)
        {
            ProgressBarFilesPercValue = pProgressBarFilesPercValue;
            ProgressBarRowsPercValue = pProgressBarRowsPercValue;
        }

        public double ProgressBarFilesPercValue;
        public double ProgressBarRowsPercValue;

    }
}
