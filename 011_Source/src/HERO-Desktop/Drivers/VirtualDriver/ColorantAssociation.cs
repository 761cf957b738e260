/*
 * Links a canister to a colorant. It stores an ID, code, description, a positive SW value, a
 * semicolon-joined list of extra codes and an optional RGB color, where -1 means no color.
 * ExtCodesArray and ColorantColor are typed views over the stored string and integer. Load and
 * Save persist the object as XML in the folder given by the parent Canister, with ValidateData
 * repairing SW after loading. ByCodeComparison orders associations by code, then by description.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing;

namespace VelvoVex
{
	/// <summary>
	/// Exposed to COM only through ComCanisterAssociationInterface, under the fixed Guid.
	/// </summary>
	[Guid("1D862AE8-E51A-69C7-944E-E7253314F938"), ClassInterface(ClassInterfaceType.None)]
	[Serializable()]
	public class CanisterAssociation : ComCanisterAssociationInterface, ICloneable
	{
		#region Class internal data
		Canister		_Parent;
		//---------------------------
		int					_ColorantID = 0;
		string			_ColorantCode = "";
		string			_ColorantDescription = "";
		/// <summary>
		/// Defaults to 1; the setter refuses negative values and ValidateData turns zero or less
		/// into 1.
		/// </summary>
		double			_ColorantSW = 1;
		//---------------------------
		string			_ExtCodes = "";
		/// <summary>
		/// Holds only the red, green and blue bits (0 to 0xFFFFFF), or -1 for no color; alpha is
		/// never stored.
		/// </summary>
		int					_ColorantColorARGB = -1;
		#endregion
		//*****************************************************************************
		#region Constructors
		public CanisterAssociation() : base()
		{
		}
		//-----------------------------------------------------------------------------
		public CanisterAssociation(Canister pParent) : this()
		{
			_Parent = pParent;
		}
		#endregion
		//*****************************************************************************
		#region Standard properties

		[XmlIgnore()]
		public Canister Parent
		{
			get { return(_Parent); }
			set { _Parent = value; }
		}
		//-----------------------------------------------------------------------------
		public int ColorantID
		{
			get { return(_ColorantID); }
			set { _ColorantID = value; }
		}
		//-----------------------------------------------------------------------------
		public string ColorantCode
		{
			get { return(_ColorantCode); }
			set { _ColorantCode = value; }
		}
		//-----------------------------------------------------------------------------
		public string ColorantDescription
		{
			get { return(_ColorantDescription); }
			set { _ColorantDescription = value; }
		}
		//-----------------------------------------------------------------------------
		public double ColorantSW
		{
			get { return(_ColorantSW); }
			set
			{
				// Negative values are dropped silently; zero is accepted here but reset to 1 by
				// ValidateData.
				if(value >= 0)
				{
					_ColorantSW = value;
				}
			}
		}
		//-----------------------------------------------------------------------------
		public string ExtCodes
		{
			get { return(_ExtCodes); }
			set { _ExtCodes = value; }
		}
		//-----------------------------------------------------------------------------
		public string[] ExtCodesArray
		{
			get
			{
				string[]	ExtCodesArray;

				try
				{
					ExtCodesArray = null;
					//------------------
					if(_ExtCodes != null && _ExtCodes != "")
					{
						// "A;B" yields ["A","B"]; an empty or null string yields null rather than
						// an empty array.
						ExtCodesArray = _ExtCodes.Split(';');
					}
					//------------------
					return(ExtCodesArray);
				}
				catch(Exception Err)
				{
					throw Err;
				}
			}
			set
			{
				try
				{
					_ExtCodes = "";
					//------------------
					if(value != null)
					{
						// Adds a separator only once something has been written, so ["A","B"]
						// becomes "A;B", leading empty entries disappear, and a null array clears
						// the codes.
						for(int i = 0; i < value.Length; i++)
						{
							if(_ExtCodes != "")
							{
								_ExtCodes += ";";
							}
							_ExtCodes += value[i];
						}
					}
				}
				catch(Exception Err)
				{
					throw Err;
				}
			}
		}
		//-----------------------------------------------------------------------------
		[XmlAttribute()]
		public bool IsNotAssociated
		{
			// Unassociated means no positive ID and no code; the description is not considered.
			get { return(_ColorantID <= 0 && _ColorantCode == ""); }
		}
		//-----------------------------------------------------------------------------
		[XmlIgnore()]
		public Color ColorantColor
		{
			get
			{
				try
				{
					if(ExistsColorantColor)
					{
						// The stored RGB is made fully opaque again, so stored 0xFF0000 returns
						// opaque red. Without a color White is returned, and any failure clears
						// the color and also returns White.
						return(Color.FromArgb(_ColorantColorARGB | unchecked((int)0xFF000000)));
					}
					else
					{
						return(Color.White);
					}
				}
				catch
				{
					_ColorantColorARGB = -1;
					return(Color.White);
				}
			}
			set
			{
				try
				{
					// The alpha byte is dropped, so a half-transparent 0x80FF0000 is stored as
					// 0xFF0000 and read back opaque.
					_ColorantColorARGB = (value.ToArgb() & 0xFFFFFF);
				}
				catch(Exception Err)
				{
					throw Err;
				}
			}
		}
		//-----------------------------------------------------------------------------
		public int ColorantColorARGB
		{
			get { return(_ColorantColorARGB); }
			set
			{
				try
				{
					if(value != -1)
					{
						// Any value other than -1 is masked to 24 bits, so it is never negative
						// and counts as an existing color; -2, for example, becomes 0xFFFFFE.
						_ColorantColorARGB = (value & 0xFFFFFF);
					}
					else
					{
						_ColorantColorARGB = -1;
					}
				}
				catch(Exception Err)
				{
					throw Err;
				}
			}
		}
		//-----------------------------------------------------------------------------
		[XmlIgnore()]
		public bool ExistsColorantColor
		{
			get
			{
				try
				{
					return(_ColorantColorARGB >= 0);
				}
				catch(Exception Err)
				{
					throw Err;
				}
			}
			set
			{
				try
				{
					if(value)
					{
						if(_ColorantColorARGB < 0)
						{
							// Turning the color on keeps an existing color and otherwise starts
							// with white.
							ColorantColorARGB = 0xFFFFFF;
						}
					}
					else
					{
						// Turning it off discards the stored RGB, so turning it back on gives
						// white rather than the previous color.
						_ColorantColorARGB = -1;
					}					
				}
				catch(Exception Err)
				{
					throw Err;
				}
			}
		}
		#endregion
		//*****************************************************************************
		#region Aggregate methods

		//-----------------------------------------------------------------------------
		public void Reset()
		{
			// Clears only the colorant identity; extra codes and color are kept.
			_ColorantCode = "";
			_ColorantDescription = "";
			_ColorantID = 0;
			_ColorantSW = 1;
		}
		//-----------------------------------------------------------------------------
		public void SetAssociation(int pColorantID, string pColorantCode, string pColorantDescription, double pColorantSW)
		{
			_ColorantID = pColorantID;
			_ColorantCode = pColorantCode;
			_ColorantDescription = pColorantDescription;
			// Assigns the field directly, so unlike the ColorantSW setter a negative SW is
			// accepted here.
			_ColorantSW = pColorantSW;
		}
		//-----------------------------------------------------------------------------
		public void SetAssociation(int pColorantID, string pColorantCode)
		{
			// The shorter overloads pass an empty description and SW 1.
			SetAssociation(pColorantID, pColorantCode, "", 1);
		}
		//-----------------------------------------------------------------------------
		public void SetAssociation(int pColorantID)
		{
			SetAssociation(pColorantID, "", "", 1);
		}
		//-----------------------------------------------------------------------------
		public string GetColorantCodeAndDescritpionViewString()
		{
			try
			{
				string	ColorantCodeAndDescritpion = "";

				ColorantCodeAndDescritpion = _ColorantCode;

				// A space is added only when both parts are present: "R1" and "Red" give "R1 Red",
				// while a code alone gives "R1".
				if(ColorantCodeAndDescritpion != "" && _ColorantDescription != "")
				{
					ColorantCodeAndDescritpion += " ";
				}
	
				if(_ColorantDescription != "")
				{
					ColorantCodeAndDescritpion += _ColorantDescription;
				}

				return(ColorantCodeAndDescritpion);
			}
			catch(Exception Err)
			{
				throw Err;
			}
		}
		//*****************************************************************************
		#region Persistance Methods

		//-----------------------------------------------------------------------------
		public bool Load()
		{
			bool						OK = false;

			try
			{
				// A missing parent makes this line throw, and the exception is swallowed so Load
				// returns false; a missing file counts as success.
				if(File.Exists(_Parent.GetXmlFullFileName(E_CanisterDataType.CanisterAssociation)))
				{
					XmlSerializer		ActivationXmlSerializer = new XmlSerializer(typeof(CanisterAssociation));
					TextReader			ActivationTextReader = new StreamReader(_Parent.GetXmlFullFileName(E_CanisterDataType.CanisterAssociation));
					CanisterAssociation	TempActivationData = (CanisterAssociation)ActivationXmlSerializer.Deserialize(ActivationTextReader);

					ActivationTextReader.Close();

					// The deserialized values are copied in so that this object keeps its parent.
					CloneInfoFrom(TempActivationData);
					TempActivationData = null;
					OK = true;
				}
				else
				{
					OK = true;
				}
			}
			catch
			{
			}

			// Runs even after a failed load, so SW is always positive afterwards.
			ValidateData();

			return(OK);
		}
		//-----------------------------------------------------------------------------
		public bool Save()
		{
			bool				OK = false;

			try
			{
				if(_Parent != null)
				{
					// Nothing is saved without a parent and a non-empty folder; the folder is
					// created on first save.
					if(_Parent.GetXmlPath(E_CanisterDataType.CanisterAssociation) != "")
					{
						if(!Directory.Exists(_Parent.GetXmlPath(E_CanisterDataType.CanisterAssociation)))
						{
							Directory.CreateDirectory(_Parent.GetXmlPath(E_CanisterDataType.CanisterAssociation));
						}

						XmlSerializer	ActivationXmlSerializer = new XmlSerializer(typeof(CanisterAssociation));
						TextWriter		ActivationTextWriter = new StreamWriter(_Parent.GetXmlFullFileName(E_CanisterDataType.CanisterAssociation));
				
						ActivationXmlSerializer.Serialize(ActivationTextWriter, this);
						ActivationTextWriter.Close();

						OK = true;
					}
				}
			}
			catch
			{
			}

			return(OK);
		}
		//-----------------------------------------------------------------------------
		public bool ValidateData()
		{
			bool				OK = false;

			try
			{
				if(_ColorantSW <= 0)
				{
					_ColorantSW = 1;
				}

				OK = true;
			}
			catch
			{
			}

			return(OK);
		}
		//-----------------------------------------------------------------------------
		public void CloneInfoFrom(CanisterAssociation pSource)
		{
			try
			{
				// Copies every persisted value but not the parent.
				_ColorantID = pSource.ColorantID;
				_ColorantCode = pSource.ColorantCode;
				_ColorantDescription = pSource.ColorantDescription;
				_ColorantSW = pSource.ColorantSW;
				_ExtCodes = pSource.ExtCodes;
				_ColorantColorARGB = pSource.ColorantColorARGB;
			}
			catch(Exception Err)
			{
				throw Err;
			}
		}
		#endregion
		//-----------------------------------------------------------------------------
		#region Copy Methods

		//-----------------------------------------------------------------------------
		public object Clone()
		{
			// A shallow copy: the clone refers to the same parent Canister.
			return(this.MemberwiseClone());
		}
		#endregion
		#endregion
		//*****************************************************************************
		#region Static Methods

		//-----------------------------------------------------------------------------
		public static int ByCodeComparison(CanisterAssociation x, CanisterAssociation y)
		{
			// Matches the Comparison<CanisterAssociation> delegate, so it can be passed to
			// List<T>.Sort. Codes are compared first with string.CompareTo, and descriptions only
			// break ties.
			int	OK = 0;

			try
			{
				OK = x.ColorantCode.CompareTo(y.ColorantCode);

				if(OK == 0)
				{
					OK = x.ColorantDescription.CompareTo(y.ColorantDescription);
				}
			}
			catch
			{
				try
				{
					// Reached when the comparison above threw. Two nulls are equal and a null x
					// sorts after a non-null y; every other failure returns -1.
					if(x == null && y == null)
					{
						OK = 0;
					}
					else if(x == null)
					{
						OK = 1;
					}
					else
					{
						OK = -1;
					}
				}
				catch
				{
					OK = 0;
				}
			}

			return(OK);
		}
		#endregion
	}
}
