/*
 * Carries the blur options: FilterAmount defaults to 2, a five-tap kernel in GaussianBlurFilter,
 * and DegreeOfParallelism defaults to -1, which that filter reads as the processor count.
 */
namespace Valtenor.Imaging.Algorithms.Filtering {
    using Valtenor.Imaging;

    public class ImageFilterSettings {
        private int filterAmount = 2;
        private int degreeOfParallelism = -1;

        public int FilterAmount {
            get { return filterAmount; }
            set { filterAmount = value; }
        }

        public int DegreeOfParallelism {
            get { return degreeOfParallelism; }
            set { degreeOfParallelism = value; }
        }
    }
}
