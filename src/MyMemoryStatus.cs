using System;
using System.IO;

namespace EvveRix.MyMemoryStatus
{
	public class MyMemoryStatus
	{
		/// <summary>
		/// The free and the total bytes of the storage that holds the path, each capped at
		/// int.MaxValue.
		/// </summary>
		public static void GetStorageInfo(string stPath, out int inFree, out int inTotal)
		{
			DriveInfo driveInfo = new DriveInfo(new DirectoryInfo(stPath).FullName);
			inFree = (int)Math.Min(driveInfo.AvailableFreeSpace, int.MaxValue);
			inTotal = (int)Math.Min(driveInfo.TotalSize, int.MaxValue);
		}
	}
}
