using System.Collections.Generic;

using ZalriDor.TimeMorph.Trackview;

namespace A
{
    /// <summary>
    /// Class for comparing TimeSpan instances of two AnnotationItem items. Key classifier is AnnotationItem.
    /// </summary>
    public sealed class AnnotationItemComparer : IComparer<AnnotationItem>
    {
        #region Constructor
        public AnnotationItemComparer()
        {
        }
        #endregion Constructor

        #region Public Methods
        /// <summary>
        /// Orders items by start time only. Items with the same start compare as equal, and the end
        /// time is not used to break the tie.
        /// </summary>
        public int Compare(AnnotationItem x, AnnotationItem y)
        {
            // A null item here throws when its Time is read.
            return ( x.Time.CompareTo( y.Time ) );
        }
        #endregion Public Methods
    }
}
