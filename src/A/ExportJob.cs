/*
 * Holds one export job: the playlist to render, the file type and codec name to render it with,
 * the file to write, and the outcome. The properties are plain get/set wrappers over the fields,
 * with no checks.
 */
using ZalriDor.TimeMorph.Audio;

namespace A
{
    public sealed class ExportJob
    {
        private ZalriDor.TimeMorph.PlaylistHolder holder;
        private RenderFileType renderType;
        /// <summary>
        /// The codec name as displayed in the wizard's codec list, which can differ from the
        /// encoder's own name when a stereo playlist is checked.
        /// </summary>
        private string renderString;
        
        /// <summary>
        /// In a merged export every job holds the same path.
        /// </summary>
        private string destinationFile;
        /// <summary>
        /// Starts false and stays false for a job that failed or never reported an outcome.
        /// </summary>
        private bool completed;
        /// <summary>
        /// Set only when the job reports an error; the report shows it for any job that is not
        /// completed.
        /// </summary>
        private string errorMessage;

        public ZalriDor.TimeMorph.PlaylistHolder Holder
        {
            get
            {
                return holder;
            }
            set
            {
                holder = value;
            }
        }

        public RenderFileType RenderType
        {
            get
            {
                return renderType;
            }
            set
            {
                renderType = value;
            }
        }

        public string RenderString
        {
            get
            {
                return renderString;
            }
            set
            {
                renderString = value;
            }
        }

        public string DestinationFile
        {
            get
            {
                return destinationFile;
            }
            set
            {
                destinationFile = value;
            }
        }

        public bool Completed
        {
            get
            {
                return completed;
            }
            set
            {
                completed = value;
            }
        }

        public string ErrorMessage
        {
            get
            {
                return errorMessage;
            }
            set
            {
                errorMessage = value;
            }
        }
    };  
}
