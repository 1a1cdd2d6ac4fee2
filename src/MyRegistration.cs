using System;
using System.Text;

namespace EvveRix.MyRegistration
{
	/// <summary>
	/// A plain reversible encoding for text kept in the registry: the text's UTF-8 bytes in hex,
	/// followed by their sum as a check byte. UnHash throws on text that Hash did not make.
	/// </summary>
	public class MyRegistration
	{
		public string Hash(string stText)
		{
			byte[] byText = Encoding.UTF8.GetBytes(stText);
			int inSum = 0;
			StringBuilder sbHash = new StringBuilder();
			foreach(byte byOne in byText)
			{
				sbHash.Append(byOne.ToString("X2"));
				inSum += byOne;
			}
			return sbHash.Append((inSum & 0xFF).ToString("X2")).ToString();
		}

		public string UnHash(string stHash)
		{
			if(stHash.Length < 2 || stHash.Length % 2 != 0)
			{
				throw new FormatException("Not a hashed value");
			}
			byte[] byText = new byte[stHash.Length / 2 - 1];
			int inSum = 0;
			for(int i = 0; i < byText.Length; i++)
			{
				byText[i] = Convert.ToByte(stHash.Substring(i * 2, 2), 16);
				inSum += byText[i];
			}
			if(Convert.ToByte(stHash.Substring(stHash.Length - 2), 16) != (inSum & 0xFF))
			{
				throw new FormatException("Not a hashed value");
			}
			return Encoding.UTF8.GetString(byText);
		}
	}
}
