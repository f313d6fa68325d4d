/*
 * Holds one queued render: the playlist holder to render, its output file type, codec string and
 * destination path, plus its outcome. The wizard form sets the inputs before starting the render
 * thread, and its results page shows "done" when Completed is set, otherwise ErrorMessage.
 */
using ZalriDor.TimeMorph;

namespace A
{
	//		Contains what the destination file should be.
	public sealed class RenderJob
	{
		private PlaylistHolder holder;
		private RenderFileType renderType;
		private string renderString;
		/// <summary>
		/// With merging chosen, every job gets the same merged destination path.
		/// </summary>
		private string destinationFile;
		private bool completed;
		private string errorMessage;

		public RenderJob()
		{
		}

		public PlaylistHolder Holder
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
	}
}
