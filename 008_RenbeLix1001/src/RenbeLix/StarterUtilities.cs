/*
 * Creates and checks short-lived launch tokens, splits command lines that use quotes, and reads a
 * tab-separated language list. A token is the current hour, minute and second, encoded with a
 * caller-supplied key through Crypting and turned into a string by Common. Validation turns the
 * string back into bytes, decodes them, rebuilds that time of day and accepts it only if it lies
 * within a given number of milliseconds before now. Each COM-facing instance method simply calls
 * its static counterpart.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;

using HERO_License;

namespace RenbeLix
{
	/// <summary>
	/// With ClassInterfaceType.None, COM clients reach only the IStarterUtilities members, so
	/// StaticGetTintWiseLanguages is callable from .NET alone.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("8CCFBCD1-1784-4AC9-AC49-E4843691D83F")]
	public class StarterUtilities : IStarterUtilities
	{
		#region public

		public string GetValidationArgumentsString(byte[] pValues)
		{
			try
			{
				return StaticGetValidationArgumentsString(pValues);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public bool ValidateArgumentsString(string pArgument, int pRangeMilliSeconds)
		{
			try
			{
				return StaticValidateArgumentsString(pArgument, pRangeMilliSeconds);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public string[] GetArgumentsArray(string pCommandLine)
		{
			try
			{
				return StaticGetArgumentsArray(pCommandLine);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public static string StaticGetValidationArgumentsString(byte[] pValues)
		{
			try
			{
				string arg = "";
				// Only the first three bytes carry the time; the fourth stays zero.
				byte[] encryptBytes = new byte[4];

				DateTime now = DateTime.Now;
				encryptBytes[0] = (byte)now.Hour;
				encryptBytes[1] = (byte)now.Minute;
				encryptBytes[2] = (byte)now.Second;

				Crypting cryptObj = new Crypting(pValues);
				byte[] cryptedByteArray = cryptObj.EncodeBytes(encryptBytes);
				arg = Common.GetStringFromByteArray(cryptedByteArray);

				return arg;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public static bool StaticValidateArgumentsString(string pArgument, int pRangeMilliSeconds)
		{
			bool result = false;
			try
			{
				byte[] cryptedBytes = Common.GetByteArrayFromString(pArgument);
				// placeholder key, set the real key here
				Crypting cryptObj = new Crypting(new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });

				byte[] plainTextBytes = cryptObj.DecodeBytes(cryptedBytes);

				// The decoded bytes are taken as hour, minute and second of today, and a byte
				// outside the valid range makes this constructor throw, which ends in false.
				DateTime argumentDateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, (int)plainTextBytes[0], (int)plainTextBytes[1], (int)plainTextBytes[2]);
				// A time later than now must come from yesterday: a token made at 23:59:50 and
				// checked at 00:00:05 rebuilds as 23:59:50 today, moves back one day and gives 15
				// seconds elapsed.
				if (argumentDateTime > DateTime.Now)
				{
					argumentDateTime = argumentDateTime.AddDays(-1);
				}

				TimeSpan ts = DateTime.Now - argumentDateTime;

				// The bound is inclusive, and the check works in whole seconds because the token
				// holds no milliseconds.
				if (ts.TotalMilliseconds <= pRangeMilliSeconds)
				{
					result = true;
				}
			}
			catch
			{
				// Any failure to convert, decode or rebuild the time counts as an invalid token
				// rather than an exception.
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Splits on spaces, and quotes group text that contains spaces, so `run "a b" c` gives
		/// run, a b and c. Tabs do not split words. An opening quote does not end the current word,
		/// so x"y z" gives xy z. Empty or blank words are dropped, and an unclosed quote keeps the
		/// rest of the line as one word.
		/// </summary>
		public static string[] StaticGetArgumentsArray(string pCommandLine)
		{
			List<string> sList = new List<string>();

			try
			{
				if ((pCommandLine != null) && (pCommandLine != ""))
				{
					string tempStr = "";
					bool quoteFound = false;
					bool wordOver = false;
					for (int i = 0; i < pCommandLine.Length; i++)
					{
						if (quoteFound)
						{
							if (pCommandLine[i] == '"')
							{
								wordOver = true;
								quoteFound = false;
							}
							else
							{
								tempStr += pCommandLine[i].ToString();
							}
						}
						else //quote not found
						{
							if (pCommandLine[i] == ' ')
							{
								wordOver = true;
							}
							else if (pCommandLine[i] == '"')
							{
								quoteFound = true;
							}
							else
							{
								tempStr += pCommandLine[i].ToString();
							}
						}

						if (wordOver)
						{
							if (tempStr.Trim() != "")
							{
								sList.Add(tempStr);
							}

							wordOver = false;
							tempStr = "";
						}
					}

					// Adds the last word, which no trailing space or quote ended.
					if (tempStr.Trim() != "")
					{
						sList.Add(tempStr);
					}
				}
				return sList.ToArray();
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Each line after the header must have at least five tab-separated fields, or the index
		/// error is rethrown; extra fields are ignored.
		/// </summary>
		public static List<TintWiseLanguage> StaticGetTintWiseLanguages(string pFilePath)
		{
			List<TintWiseLanguage> tintwiseLanguageList = new List<TintWiseLanguage>();
			try
			{
				StreamReader sr = new StreamReader(pFilePath);

				TintWiseLanguage t = new TintWiseLanguage();
				int i = 0;
				sr.ReadLine();//ignore the 1st line for header
				while (!sr.EndOfStream)
				{
					i++;
					// The first pass reads nothing, so parsing starts on the second pass and
					// covers every line after the header.
					if (i > 1)
					{
						t = new TintWiseLanguage();
						string line = sr.ReadLine();
						string[] data = line.Split(new char[] { '\t' });

						// use the values
						t.Name = data[0];
						t.NativeName = data[1];
						t.EnglishName = data[2];
						t.DisplayName = data[3];
						t.TintWiseName = data[4];
						tintwiseLanguageList.Add(t);
					}
				}
				sr.Close();
				return tintwiseLanguageList;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		#endregion public

		#region Variables Declaration
		#endregion Variables Declaration

		#region Properties
		#endregion Properties

		#region Constructors and Destructors
		#endregion Constructors and Destructors

		#region Delegates and Events
		#endregion Delegates and Events

		#region Interfaces
		#endregion Interfaces

		#region Implementation
		#endregion Implementation

		#region Helpers
		#endregion Helpers
	}

	public class TintWiseLanguage
	{
		public string Name
		{
			get
			{
				return _Name;
			}
			set
			{
				_Name = value;
			}
		}

		public string NativeName
		{
			get
			{
				return _NativeName;
			}
			set
			{
				_NativeName = value;
			}
		}

		public string EnglishName
		{
			get
			{
				return _EnglishName;
			}
			set
			{
				_EnglishName = value;
			}
		}

		public string DisplayName
		{
			get
			{
				return _DisplayName;
			}
			set
			{
				_DisplayName = value;
			}
		}

		public string TintWiseName
		{
			get
			{
				return _TintWiseName;
			}
			set
			{
				_TintWiseName = value;
			}
		}

		/// <summary>
		/// Each property defaults to empty, so an unset value is not null.
		/// </summary>
		private string _Name = "";
		private string _NativeName = "";
		private string _EnglishName = "";
		private string _DisplayName = "";
		private string _TintWiseName = "";
	}
}
