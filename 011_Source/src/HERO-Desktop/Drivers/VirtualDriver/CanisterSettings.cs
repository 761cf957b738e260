/*
 * Stores one canister's configuration and persists it as XML in a folder given by its parent
 * Canister. Many properties follow one rule. If LinkedCanisterIndex is zero or more and the owning
 * collection (the parent's Parent) is known and has that many entries, reads and writes go to the
 * canister at that index. A linked secondary canister therefore shares the primary's capacity,
 * levels, external data, availability, dispensing types and names; otherwise the local fields are
 * used. Load deserializes a detached temporary instance, copies its values in with CloneInfoFrom
 * and then repairs them with ValidateData. Save writes the current property values through
 * XmlSerializer.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.InteropServices;

namespace VelvoVex
{
	[Guid("1D862AE8-AABA-69C7-944E-E72C2214F938"), ClassInterface(ClassInterfaceType.None)]
	[Serializable()]
	public class CanisterSettings : ComCanisterSettingsInterface, ICloneable
	{
		#region Class internal data
		/// <summary>
		/// Not serialized, because Parent is XmlIgnore; a deserialized instance therefore starts
		/// with no parent and never redirects to a linked canister.
		/// </summary>
		Canister					_Parent;
		//---------------------------
		double						_Capacity = 3000;
		/// <summary>
		/// Percentages of capacity, kept within 0..100 by the property setters; ValidateData
		/// replaces non-positive values.
		/// </summary>
		double						_MinimumLevelPerc = 10;
		double						_AdviseLevelPerc = 15;
		//---------------------------
		int							_EBoardAddress = 0;
		int							_PumpNumber = 0;
		//---------------------------
		int							_LinkedCanisterIndex = -1;
		//---------------------------
		bool						_IsExternal = false;
		/// <summary>
		/// Created in the constructor with this instance as owner, so it exists before any load;
		/// ValidateData recreates it if it was set to null.
		/// </summary>
		CanisterExternalData		_ExtData;
		//---------------------------
		bool						_IsAlwaysAvailable = false;
		//---------------------------
		E_DispensingType			_DefaultDispensingType = E_DispensingType.NotSet;
		E_DispensingType			_CombinedUnderThresholdDispensingType = E_DispensingType.NotSet;
		//---------------------------
		string						_CanisterName = "";
		//---------------------------
		string						_CanisterTag = "";
		//---------------------------
		string						_CanisterBarcode = "";
		//---------------------------
		int							_SharedCanisterNumberOnServer = 0;
		#endregion
		//*****************************************************************************
		#region Constructors
		public CanisterSettings() : this(null)
		{
		}
		//-----------------------------------------------------------------------------
		public CanisterSettings(Canister pParent)
		{
			_Parent = pParent;
			_ExtData = new CanisterExternalData(this);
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
		public int EBoardAddress
		{
			get { return(_EBoardAddress); }
			set { _EBoardAddress = value; }
		}
		//-----------------------------------------------------------------------------
		public int PumpNumber
		{
			get { return(_PumpNumber); }
			set { _PumpNumber = value; }
		}
		//-----------------------------------------------------------------------------
		public double Capacity
		{
			get
			{
				// IsLinkedSecondaryCanister guarantees the index is not negative, and the Count
				// test keeps it below the collection size. When either parent is missing or the
				// index is out of range, the canister falls back to its own field. The same guard
				// is repeated in every delegating accessor below.
				if(IsLinkedSecondaryCanister && _Parent != null && _Parent.Parent != null && _Parent.Parent.Count > _LinkedCanisterIndex)
				{
					return(_Parent.Parent[_LinkedCanisterIndex].Settings.Capacity);
				}
				else
				{
					return(_Capacity); 
				}
			}
			set
			{
				if(IsLinkedSecondaryCanister && _Parent != null && _Parent.Parent != null && _Parent.Parent.Count > _LinkedCanisterIndex)
				{
					_Parent.Parent[_LinkedCanisterIndex].Settings.Capacity = value;
				}
				else
				{
					_Capacity = value; 
				}
			}
		}
		//-----------------------------------------------------------------------------
		public double MinimumLevelPerc
		{
			get
			{ 
				if(IsLinkedSecondaryCanister && _Parent != null && _Parent.Parent != null && _Parent.Parent.Count > _LinkedCanisterIndex)
				{
					return(_Parent.Parent[_LinkedCanisterIndex].Settings.MinimumLevelPerc);
				}
				else
				{
					return (_MinimumLevelPerc); 
				}
			}
			set
			{ 
				// Values outside 0..100 are silently ignored, so 120 leaves the old percentage in
				// place. The check comes before the redirect, so the linked canister's value is
				// protected too.
				if(value >= 0 && value <= 100)
				{
					if(IsLinkedSecondaryCanister && _Parent != null && _Parent.Parent != null && _Parent.Parent.Count > _LinkedCanisterIndex)
					{
						_Parent.Parent[_LinkedCanisterIndex].Settings.MinimumLevelPerc = value;
					}
					else
					{
						_MinimumLevelPerc = value;
					}
				}
			}
		}
		//-----------------------------------------------------------------------------
		public double AdviseLevelPerc
		{
			get
			{
				if(IsLinkedSecondaryCanister && _Parent != null && _Parent.Parent != null && _Parent.Parent.Count > _LinkedCanisterIndex)
				{
					return(_Parent.Parent[_LinkedCanisterIndex].Settings.AdviseLevelPerc);
				}
				else
				{
					return (_AdviseLevelPerc); 
				}
			}
			set
			{ 
				if(value >= 0 && value <= 100)
				{
					if(IsLinkedSecondaryCanister && _Parent != null && _Parent.Parent != null && _Parent.Parent.Count > _LinkedCanisterIndex)
					{
						_Parent.Parent[_LinkedCanisterIndex].Settings.AdviseLevelPerc = value;
					}
					else
					{
						_AdviseLevelPerc = value; 
					}
				}
			}
		}
		//-----------------------------------------------------------------------------
		[XmlIgnore()]
		public double MinimumLevel
		{ 
			// Converts the percentage to an absolute amount using the effective, possibly linked,
			// capacity; capacity 3000 at 10 percent gives 300.
			get { return((Capacity * MinimumLevelPerc) / 100f); }
			set
			{
				try
				{
					// Inverse of the getter: 450 with capacity 3000 stores 15 percent. With zero
					// capacity the double division gives infinity or NaN rather than an exception,
					// and the percentage setter rejects both. Amounts above capacity exceed 100
					// percent and are also left unapplied.
					MinimumLevelPerc = (value * 100f) / Capacity;
				}
				catch
				{
				}
			}
		}
		//-----------------------------------------------------------------------------
		[XmlIgnore()]
		public double AdviseLevel
		{ 
			get { return((Capacity * AdviseLevelPerc) / 100f); }
			set
			{
				try
				{
					// Same conversion as MinimumLevel, applied to the advise percentage; 600 of
					// 3000 stores 20 percent.
					AdviseLevelPerc = (value * 100f) / Capacity;
				}
				catch
				{
				}
			}
		}
		//-----------------------------------------------------------------------------
		public bool IsExternal
		{
			get
			{
				if(IsLinkedSecondaryCanister && _Parent != null && _Parent.Parent != null && _Parent.Parent.Count > _LinkedCanisterIndex)
				{
					return(_Parent.Parent[_LinkedCanisterIndex].Settings.IsExternal);
				}
				else
				{
					return(_IsExternal);
				}
			}
			set
			{
				if(IsLinkedSecondaryCanister && _Parent != null && _Parent.Parent != null && _Parent.Parent.Count > _LinkedCanisterIndex)
				{
					_Parent.Parent[_LinkedCanisterIndex].Settings.IsExternal = value;
				}
				else
				{
					_IsExternal = value; 
				}
			}
		}
		//-----------------------------------------------------------------------------
		public CanisterExternalData ExtData
		{
			get
			{
				if(IsLinkedSecondaryCanister && _Parent != null && _Parent.Parent != null && _Parent.Parent.Count > _LinkedCanisterIndex)
				{
					return(_Parent.Parent[_LinkedCanisterIndex].Settings.ExtData);
				}
				else
				{
					return(_ExtData);
				}
			}
			set
			{
				if(IsLinkedSecondaryCanister && _Parent != null && _Parent.Parent != null && _Parent.Parent.Count > _LinkedCanisterIndex)
				{
					_Parent.Parent[_LinkedCanisterIndex].Settings.ExtData = value;
				}
				else
				{
					_ExtData = value; 
				}
			}
		}
		//-----------------------------------------------------------------------------
		public bool IsAlwaysAvailable
		{
			get
			{
				if(IsLinkedSecondaryCanister && _Parent != null && _Parent.Parent != null && _Parent.Parent.Count > _LinkedCanisterIndex)
				{
					return(_Parent.Parent[_LinkedCanisterIndex].Settings.IsAlwaysAvailable);
				}
				else
				{
					return(_IsAlwaysAvailable);
				}
			}
			set
			{
				if(IsLinkedSecondaryCanister && _Parent != null && _Parent.Parent != null && _Parent.Parent.Count > _LinkedCanisterIndex)
				{
					_Parent.Parent[_LinkedCanisterIndex].Settings.IsAlwaysAvailable = value;
				}
				else
				{
					_IsAlwaysAvailable = value; 
				}
			}
		}
		//-----------------------------------------------------------------------------
		public int LinkedCanisterIndex
		{
			get { return(_LinkedCanisterIndex); }
			set { _LinkedCanisterIndex = value; }
		}
		//-----------------------------------------------------------------------------
		[XmlIgnore()]
		public bool IsLinkedSecondaryCanister
		{
			get { return(_LinkedCanisterIndex >= 0); }
			// Assigning false unlinks by resetting the index to -1; assigning true does nothing,
			// so a link is made through LinkedCanisterIndex.
			set { if(value == false){ _LinkedCanisterIndex = -1; } }
		}
		//-----------------------------------------------------------------------------
		public E_DispensingType DefaultDispensingType
		{
			get
			{
				if(IsLinkedSecondaryCanister && _Parent != null && _Parent.Parent != null && _Parent.Parent.Count > _LinkedCanisterIndex)
				{
					return(_Parent.Parent[_LinkedCanisterIndex].Settings.DefaultDispensingType);
				}
				else
				{
					return(_DefaultDispensingType);
				}
			}
			set
			{
				if(IsLinkedSecondaryCanister && _Parent != null && _Parent.Parent != null && _Parent.Parent.Count > _LinkedCanisterIndex)
				{
					_Parent.Parent[_LinkedCanisterIndex].Settings.DefaultDispensingType = value;
				}
				else
				{
					_DefaultDispensingType = value; 
				}
			}
		}
		//-----------------------------------------------------------------------------
		public E_DispensingType CombinedUnderThresholdDispensingType
		{
			get
			{
				if(IsLinkedSecondaryCanister && _Parent != null && _Parent.Parent != null && _Parent.Parent.Count > _LinkedCanisterIndex)
				{
					return(_Parent.Parent[_LinkedCanisterIndex].Settings.CombinedUnderThresholdDispensingType);
				}
				else
				{
					return(_CombinedUnderThresholdDispensingType);
				}
			}
			set
			{
				if(IsLinkedSecondaryCanister && _Parent != null && _Parent.Parent != null && _Parent.Parent.Count > _LinkedCanisterIndex)
				{
					_Parent.Parent[_LinkedCanisterIndex].Settings.CombinedUnderThresholdDispensingType = value;
				}
				else
				{
					_CombinedUnderThresholdDispensingType = value; 
				}
			}
		}
		//-----------------------------------------------------------------------------
		public string CanisterName
		{
			get
			{
				if(IsLinkedSecondaryCanister && _Parent != null && _Parent.Parent != null && _Parent.Parent.Count > _LinkedCanisterIndex)
				{
					// Names, tags and barcodes are read from the linked Canister object itself
					// rather than from its Settings.
					return(_Parent.Parent[_LinkedCanisterIndex].CanisterName);
				}
				else
				{
					// An unnamed canister is reported by its parent's Circuit value; with no
					// parent the name is empty.
					if(_CanisterName != "")
					{
						return(_CanisterName);
					}
					else
					{
						if(_Parent != null)
						{
							return(_Parent.Circuit.ToString());
						}
						else
						{
							return ("");
						}
					}
				}
			}
			set
			{
				if(IsLinkedSecondaryCanister && _Parent != null && _Parent.Parent != null && _Parent.Parent.Count > _LinkedCanisterIndex)
				{
					_Parent.Parent[_LinkedCanisterIndex].CanisterName = value;
				}
				else
				{
					// Only locally stored names are trimmed; a redirected value is handed on
					// unchanged to the linked canister.
					_CanisterName = value.Trim(); 
				}
			}
		}
		//-----------------------------------------------------------------------------
		public string CanisterTag
		{
			get
			{
				if(IsLinkedSecondaryCanister && _Parent != null && _Parent.Parent != null && _Parent.Parent.Count > _LinkedCanisterIndex)
				{
					return(_Parent.Parent[_LinkedCanisterIndex].CanisterTag);
				}
				else
				{
					return(_CanisterTag);
				}
			}
			set
			{
				if(IsLinkedSecondaryCanister && _Parent != null && _Parent.Parent != null && _Parent.Parent.Count > _LinkedCanisterIndex)
				{
					_Parent.Parent[_LinkedCanisterIndex].CanisterTag = value;
				}
				else
				{
					_CanisterTag = value; 
				}
			}
		}
		//-----------------------------------------------------------------------------
		public string CanisterBarcode
		{
			get
			{
				if(IsLinkedSecondaryCanister && _Parent != null && _Parent.Parent != null && _Parent.Parent.Count > _LinkedCanisterIndex)
				{
					return(_Parent.Parent[_LinkedCanisterIndex].CanisterBarcode);
				}
				else
				{
					return(_CanisterBarcode);
				}
			}
			set
			{
				if(IsLinkedSecondaryCanister && _Parent != null && _Parent.Parent != null && _Parent.Parent.Count > _LinkedCanisterIndex)
				{
					_Parent.Parent[_LinkedCanisterIndex].CanisterBarcode = value;
				}
				else
				{
					_CanisterBarcode = value; 
				}
			}
		}
		//-----------------------------------------------------------------------------
		[XmlIgnore()]
		public bool IsSharedCanisterClient
		{
			// Any positive server canister number marks this canister as a shared-canister client;
			// 0 or a negative number means it is not.
			get { return(_SharedCanisterNumberOnServer > 0); }
		}
		//-----------------------------------------------------------------------------
		public int SharedCanisterNumberOnServer
		{
			get { return(_SharedCanisterNumberOnServer); }
			set { _SharedCanisterNumberOnServer = value; }
		}
		#endregion
		//*****************************************************************************
		#region Persistance Methods

		//-----------------------------------------------------------------------------
		public bool Load()
		{
			bool			OK = false;

			try
			{
				// The file name comes from the parent, so a canister without a parent throws here.
				// That exception is swallowed and Load returns false, though validation still
				// runs. A missing file counts as success and keeps the current values.
				if(File.Exists(_Parent.GetXmlFullFileName(E_CanisterDataType.CanisterSettings)))
				{
					XmlSerializer		ActivationXmlSerializer = new XmlSerializer(typeof(CanisterSettings));
					TextReader			ActivationTextReader = new StreamReader(_Parent.GetXmlFullFileName(E_CanisterDataType.CanisterSettings));
					// The serializer builds this instance with the parameterless constructor, so
					// it has no parent and its properties return its own stored values.
					CanisterSettings	TempActivationData = (CanisterSettings)ActivationXmlSerializer.Deserialize(ActivationTextReader);

					ActivationTextReader.Close();

					// Values are copied into this instance instead of replacing it, which keeps
					// _Parent and the existing ExtData object.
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

			// Runs whether or not loading succeeded, so non-positive stored values are always
			// repaired.
			ValidateData();

			return(OK);
		}
		//-----------------------------------------------------------------------------
		public bool ValidateData()
		{
			bool					OK = false;

			try
			{
				// Only the local fields are checked, not the values a linked canister reads from
				// its primary.
				if(_Capacity <= 0)
				{
					_Capacity = 2000;
				}
				if(_MinimumLevelPerc <= 0)
				{
					_MinimumLevelPerc = 10;
				}
				if(_AdviseLevelPerc <= 0)
				{
					_AdviseLevelPerc = 15;
				}
				if(_ExtData == null)
				{
					_ExtData = new CanisterExternalData(this);
				}
				// The overall result is the external data's own validation result.
				OK = _ExtData.ValidateData();
			}
			catch
			{
				OK = false;
			}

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
					// Nothing is written without a parent and a non-empty folder; the folder is
					// created on first save.
					if(_Parent.GetXmlPath(E_CanisterDataType.CanisterSettings) != "")
					{
						if(!Directory.Exists(_Parent.GetXmlPath(E_CanisterDataType.CanisterSettings)))
						{
							Directory.CreateDirectory(_Parent.GetXmlPath(E_CanisterDataType.CanisterSettings));
						}

						XmlSerializer	ActivationXmlSerializer = new XmlSerializer(typeof(CanisterSettings));
						TextWriter		ActivationTextWriter = new StreamWriter(_Parent.GetXmlFullFileName(E_CanisterDataType.CanisterSettings));
				
						// XmlSerializer reads public read/write properties through their getters.
						// The file of a linked secondary canister therefore holds the primary's
						// values for the delegated settings. An unnamed canister is saved with its
						// circuit text as its name.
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
		public void CloneInfoFrom(CanisterSettings pSource)
		{
			try
			{
				// Private fields of another instance are readable here, which is how the
				// dispensing types, names, tag, barcode and server number bypass the delegating
				// properties. The other values go through the source's properties, which redirect
				// only if the source has both a parent and a link.
				_EBoardAddress = pSource._EBoardAddress;
				_PumpNumber = pSource.PumpNumber;
				_Capacity = pSource.Capacity;
				_MinimumLevelPerc = pSource.MinimumLevelPerc;
				_AdviseLevelPerc = pSource.AdviseLevelPerc;
				_IsExternal = pSource.IsExternal;
				_IsAlwaysAvailable = pSource.IsAlwaysAvailable;
				// Five external-data values are copied into the existing _ExtData object rather
				// than sharing the source's object.
				if(pSource.ExtData != null)
				{
					_ExtData.AgitationGroup = pSource.ExtData.AgitationGroup;
					_ExtData.InternalCapacity = pSource.ExtData.InternalCapacity;
					_ExtData.InternalCurrentLevel = pSource.ExtData.InternalCurrentLevel;
					_ExtData.InternalMinimumLevelPerc = pSource.ExtData.InternalMinimumLevelPerc;
					_ExtData.PumpLtPerMin = pSource.ExtData.PumpLtPerMin;
				}
				// Copying a non-negative index makes this instance a linked secondary canister.
				// Once its parents are set, its properties report the primary's values instead of
				// the fields just copied.
				_LinkedCanisterIndex = pSource.LinkedCanisterIndex;
				_DefaultDispensingType = pSource._DefaultDispensingType;
				_CombinedUnderThresholdDispensingType = pSource._CombinedUnderThresholdDispensingType;
				_CanisterName = pSource._CanisterName;
				_CanisterBarcode = pSource._CanisterBarcode;
				_CanisterTag = pSource._CanisterTag;
				_SharedCanisterNumberOnServer = pSource._SharedCanisterNumberOnServer;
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
			try
			{
				CanisterSettings	CloneCanister;

				// MemberwiseClone shares the parent reference. The external data is cloned
				// separately so the copy can change it without affecting this instance.
				CloneCanister = (CanisterSettings)this.MemberwiseClone();
				CloneCanister._ExtData = (CanisterExternalData)_ExtData.Clone();

				return(CloneCanister);
			}
			catch(Exception Err)
			{
				throw Err;
			}
		}
		#endregion
	}
}
