/*
 * Options for a rating prompt; UseIOSReview starts false until set.
 */
namespace PaperPlaneTools {
    public class RateBoxSettings {
        #region Constructors

        public RateBoxSettings() {
            UseIOSReview = false;
        }

        #endregion

        #region Properties

        public bool UseIOSReview { get; set; }
        #endregion
    }
}
