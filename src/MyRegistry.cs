using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace EvveRix.MyRegistry
{
	/// <summary>
	/// Registry access by handle: "HKCR" or "HKLM" and a key path that begins with a backslash.
	/// A handle is 0 when the key does not exist.
	/// </summary>
	public class MyRegistry
	{
		private Dictionary<uint, RegistryKey> myKeys = new Dictionary<uint, RegistryKey>();
		private uint uiLastHandle;

		private RegistryKey myHive(string stHive)
		{
			return stHive == "HKCR" ? Registry.ClassesRoot : Registry.LocalMachine;
		}

		/// <summary>
		/// Handles opened on one key while another is open share it, since closing one of two
		/// keys opened on the same path spoils the other in Mono's registry.
		/// </summary>
		public uint OpenKey(string stHive, string stKey)
		{
			string stName = myHive(stHive).Name + stKey;
			RegistryKey key = null;
			foreach(RegistryKey openKey in myKeys.Values)
			{
				if(String.Equals(openKey.Name, stName, StringComparison.OrdinalIgnoreCase))
				{
					key = openKey;
				}
			}
			if(key == null)
			{
				key = myHive(stHive).OpenSubKey(stKey.TrimStart('\\'), true);
			}
			if(key == null)
			{
				return 0;
			}
			myKeys[++uiLastHandle] = key;
			return uiLastHandle;
		}

		public void CreateKey(string stHive, string stKey)
		{
			myHive(stHive).CreateSubKey(stKey.TrimStart('\\')).Close();
		}

		public void CloseKey(uint uiHandle)
		{
			RegistryKey key;
			if(myKeys.TryGetValue(uiHandle, out key))
			{
				myKeys.Remove(uiHandle);
				if(!myKeys.ContainsValue(key))
				{
					key.Close();
				}
			}
		}

		public string ReadString(uint uiHandle, string stName)
		{
			return Convert.ToString(myKeys[uiHandle].GetValue(stName, ""));
		}

		public int ReadDWord(uint uiHandle, string stName)
		{
			return Convert.ToInt32(myKeys[uiHandle].GetValue(stName, 0));
		}

		/// <summary>
		/// "REG_SZ" stores the string. "REG_DWORD" stores the character code of the one-character
		/// value, which is how the forms write their numbers.
		/// </summary>
		public void WriteString(uint uiHandle, string stName, string stType, string stValue)
		{
			if(stType == "REG_DWORD")
			{
				myKeys[uiHandle].SetValue(stName, (int)stValue[0], RegistryValueKind.DWord);
			}
			else
			{
				myKeys[uiHandle].SetValue(stName, stValue, RegistryValueKind.String);
			}
		}
	}
}
