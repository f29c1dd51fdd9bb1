// Stand-in for Steamworks.NET and its SteamManager: the signed-in user and cloud flags come from env, remote storage is a local folder.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Steamworks
{
	public struct CSteamID
	{
		public ulong m_SteamID;

		public CSteamID(ulong id)
		{
			m_SteamID = id;
		}

		public override string ToString()
		{
			return m_SteamID.ToString();
		}
	}

	public static class SteamUser
	{
		// STEAM_USER_ID: the 64-bit id of the signed-in user; unset means nobody is signed in (id 0).
		public static CSteamID GetSteamID()
		{
			ulong id;
			ulong.TryParse(Env.Get("STEAM_USER_ID"), out id);
			return new CSteamID(id);
		}
	}

	public static class SteamRemoteStorage
	{
		public const int Quota = 1 << 20;

		// STEAM_REMOTE_PATH: the folder that holds the user's remote files, else "SteamRemote" beside the program.
		static string Folder
		{
			get { return Env.Get("STEAM_REMOTE_PATH") ?? Path.Combine(AppContext.BaseDirectory, "SteamRemote"); }
		}

		static string[] Files()
		{
			return Directory.Exists(Folder) ? Directory.GetFiles(Folder).OrderBy(f => f, StringComparer.Ordinal).ToArray() : new string[0];
		}

		public static bool IsCloudEnabledForAccount()
		{
			return Env.Flag("STEAM_CLOUD_ACCOUNT", true);
		}

		public static bool IsCloudEnabledForApp()
		{
			return Env.Flag("STEAM_CLOUD_APP", true);
		}

		public static bool GetQuota(out int pnTotalBytes, out int puAvailableBytes)
		{
			pnTotalBytes = Quota;
			puAvailableBytes = Quota - (int)Files().Sum(f => new FileInfo(f).Length);
			return true;
		}

		public static int GetFileCount()
		{
			return Files().Length;
		}

		public static string GetFileNameAndSize(int iFile, out int pnFileSizeInBytes)
		{
			string[] files = Files();
			if (iFile < 0 || iFile >= files.Length)
			{
				pnFileSizeInBytes = 0;
				return string.Empty;
			}
			pnFileSizeInBytes = (int)new FileInfo(files[iFile]).Length;
			return Path.GetFileName(files[iFile]);
		}

		public static bool FileExists(string pchFile)
		{
			return File.Exists(Path.Combine(Folder, pchFile));
		}

		public static int GetFileSize(string pchFile)
		{
			return FileExists(pchFile) ? (int)new FileInfo(Path.Combine(Folder, pchFile)).Length : 0;
		}

		public static bool FileWrite(string pchFile, byte[] pvData, int cubData)
		{
			int total, available;
			GetQuota(out total, out available);
			if (cubData < 0 || cubData > pvData.Length || cubData - GetFileSize(pchFile) > available)
			{
				return false;
			}
			Directory.CreateDirectory(Folder);
			File.WriteAllBytes(Path.Combine(Folder, pchFile), pvData.Take(cubData).ToArray());
			return true;
		}

		public static int FileRead(string pchFile, byte[] pvData, int cubDataToRead)
		{
			if (!FileExists(pchFile))
			{
				return 0;
			}
			byte[] data = File.ReadAllBytes(Path.Combine(Folder, pchFile));
			int n = Math.Min(Math.Min(cubDataToRead, data.Length), pvData.Length);
			Array.Copy(data, pvData, n);
			return n;
		}

		public static bool FileDelete(string pchFile)
		{
			if (!FileExists(pchFile))
			{
				return false;
			}
			File.Delete(Path.Combine(Folder, pchFile));
			return true;
		}
	}
}

public class SteamManager : MonoBehaviour
{
	// The Steam API is up when a user is signed in (STEAM_USER_ID set).
	public static bool Initialized
	{
		get { return Steamworks.SteamUser.GetSteamID().m_SteamID != 0; }
	}
}
