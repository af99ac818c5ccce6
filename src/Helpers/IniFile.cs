/*
 * Reads and writes values in one Windows INI file through the kernel32 private-profile functions,
 * with static helpers that take an explicit path and instance methods bound to the rooted path
 * given to the constructor. Typed getters read the raw string and parse it with the current
 * culture, throwing FormatException when parsing fails. The setters format with ToString, so
 * values round-trip only under the same culture. The indexer maps keys onto a configurable common
 * section. The enumerating methods copy a block of null-separated names out of an unmanaged buffer
 * and split it into an array.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;

namespace Rentano.Utils.Helpers
{
	/// <summary>
	/// Create a new INI file to store or load data
	/// </summary>
	public class IniFile
	{
		/// <summary>
		/// Size in bytes of the unmanaged buffer used for enumeration; the API returns this value
		/// minus 2 when the list did not fit.
		/// </summary>
		private const uint MAX_BUFFER = 32767;
		
		#region WinAPI functions
		
		/// <summary>
		/// Declared without a CharSet, so the ANSI variants are bound and each returned character
		/// is one byte.
		/// </summary>
		[DllImport("kernel32")]
		private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

		[DllImport("kernel32")]
		private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

		[DllImport("kernel32.dll")]
		private static extern uint GetPrivateProfileSectionNames(IntPtr lpszReturnBuffer, uint nSize, string lpFileName);

		[DllImport("kernel32.dll")]
		private static extern uint GetPrivateProfileSection(string lpAppName, IntPtr lpReturnedString, uint nSize, string lpFileName);
		#endregion

		#region Helpers
		
		/// <summary>
		/// A null Value removes the key and a null Key removes the whole section, as the profile
		/// API defines.
		/// </summary>
		public static void IniWriteValue(string path, string Section, string Key, string Value)
		{
			WritePrivateProfileString(Section, Key, Value, path);
		}

		//Read Data Value From the Ini File
		public static string IniReadValue(string path, string Section, string Key)
		{
			// Results longer than 254 characters are cut to fit this 255-character buffer; a
			// missing key or file yields the empty default.
			StringBuilder temp = new StringBuilder(255);
			GetPrivateProfileString(Section, Key, "", temp, 255, path);
			return temp.ToString();
		}
		#endregion

		#region Fields
		
		private static readonly string _defaultCommonSectionName = "Common";
		
		private readonly string _iniPath;
		private string _commonSectionName = _defaultCommonSectionName;
		#endregion

		#region Ctors
		
		/// <summary>
		/// Outside code must go through the path constructor, so public instances always carry a
		/// rooted path.
		/// </summary>
		private IniFile()
		{
		}

		/// <summary>
		/// INIFile Constructor.
		/// </summary>
		/// <param name="path">
		/// INI file path
		/// </param>
		public IniFile(string path)
		{
			if(string.IsNullOrEmpty(path))
				throw new ArgumentNullException("path");
			// A bare file name would make the profile API look in the Windows directory rather
			// than at the given location.
			if(!Path.IsPathRooted(path))
				throw new ArgumentException("Path must be rooted.", "path");

			_iniPath = path;
		}
		#endregion

		#region Properties
		
		public string this[string key]
		{
			get { return GetString(CommonSectionName, key); }
			set { SetString(CommonSectionName, key, value); }
		}

		/// <summary>
		/// Name of hidden by default section where this component may store data.
		/// </summary>
		public string CommonSectionName
		{
			get
			{
				return _commonSectionName;
			}
			// Null or empty resets the name to "Common" rather than storing it.
			set
			{
				if(!string.IsNullOrEmpty(value))
					_commonSectionName = value;
				else
					_commonSectionName = _defaultCommonSectionName;
				
			}
		}
		#endregion

		#region Query Methods
		
		public string GetString(string section, string key)
		{
			return IniReadValue( _iniPath, section, key);
		}

		public int GetInteger(string section, string key)
		{
			// A missing key reads as "" and so also ends in FormatException, never in a default of
			// zero.
			string value = IniReadValue( _iniPath, section, key);
			int result;
			if(int.TryParse(value, out result))
				return result;

			throw new FormatException();
		}

		public double GetDouble(string section, string key)
		{
			string value = IniReadValue(_iniPath, section, key);
			double result;
			if(double.TryParse(value, out result))
				return result;

			throw new FormatException();
		}
		
		public DateTime GetDateTime(string section, string key)
		{
			string value = IniReadValue(_iniPath, section, key);
			DateTime result;
			if(DateTime.TryParse(value, out result))
				return result;

			throw new FormatException();
		}
		#endregion

		#region Modify Methods
		
		public void SetString(string section, string key, string value)
		{
			IniWriteValue(_iniPath, section, key, value);
		}

		public void SetInteger(string section, string key, int value)
		{
			// Formatted with the current culture, matching the parse in the getter.
			IniWriteValue(_iniPath, section, key, value.ToString());
		}
		
		public void SetDouble(string section, string key, double value)
		{
			IniWriteValue(_iniPath, section, key, value.ToString());
		}
		
		public void SetDateTime(string section, string key, DateTime value)
		{
			IniWriteValue(_iniPath, section, key, value.ToString());
		}
		#endregion

		#region Enumerating Methods
		
		public string[] SectionNames()
		{
			if(!File.Exists(_iniPath))
				return new string[] { };

			// Freed before each return below.
			IntPtr pReturnedString = Marshal.AllocCoTaskMem((int) MAX_BUFFER);
			uint bytesReturned = GetPrivateProfileSectionNames(pReturnedString, MAX_BUFFER, _iniPath);
			// 0 means no sections, and MAX_BUFFER - 2 means the list was truncated; both cases
			// give an empty array.
			if (bytesReturned == MAX_BUFFER - 2 || bytesReturned == 0)
			{
				Marshal.FreeCoTaskMem(pReturnedString);
				return new string[]{};
			}

			var sb = new StringBuilder((int)bytesReturned);
			// The buffer holds each name followed by \0, plus one extra \0 after the last; the
			// count excludes that extra one, and stopping one byte earlier also drops the last
			// name's terminator, so Split leaves no empty trailing entry. Example: sections A and
			// B fill "A\0B\0\0", the call returns 4, the loop copies "A\0B", and Split gives
			// ["A","B"].
			for(int i=0; i < bytesReturned - 1; i++)
				sb.Append((char)Marshal.ReadByte(new IntPtr(pReturnedString.ToInt64() + i)));
			Marshal.FreeCoTaskMem(pReturnedString);

			return sb.ToString().Split( new[] { '\0' });	
		}

		public string[] SectionContents(string sectionName)
		{
			if(!File.Exists(_iniPath))
				return new string[] { };

			IntPtr pReturnedString = Marshal.AllocCoTaskMem((int) MAX_BUFFER);
			// Same layout as the section list, but each entry is a key=value line of the named
			// section.
			uint bytesReturned = GetPrivateProfileSection(sectionName, pReturnedString, MAX_BUFFER, _iniPath);
			if (bytesReturned == MAX_BUFFER - 2 || bytesReturned == 0)
			{
				Marshal.FreeCoTaskMem(pReturnedString);
				return new string[]{};
			}

			var sb = new StringBuilder((int)bytesReturned);
			for(int i=0; i < bytesReturned - 1; i++)
				sb.Append((char)Marshal.ReadByte( new IntPtr(pReturnedString.ToInt64() + i)));
			Marshal.FreeCoTaskMem(pReturnedString);

			return sb.ToString().Split( new[]{'\0'});	
		}
		#endregion
	}

}
