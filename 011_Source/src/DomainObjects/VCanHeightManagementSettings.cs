using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using SelbeBex.BaseClasses;
using HERO_UnitText;
using SelbeBex;

namespace VelvoVex
{
	/// <summary>
	/// Each instance is tied to at most one VDispenser through _Parent, which supplies the storage
	/// folder and, for direction-offset conversions, the current elevator position; a null parent
	/// is accepted until one of those two features is used.
	/// </summary>
	public class VCanHeightManagementSettings : BaseSerializableClass
	{
        #region "Member variables"
        /// <summary>
        /// Gates the Enabled getter; its property carries XmlIgnore, so it is set from the
        /// constructor or the setter rather than from the stored settings.
        /// </summary>
        protected bool _IsSupported = false;
        protected bool _Enabled = false;
        /// <summary>
        /// SetDefaultData assigns these same values again, so a change to any initializer here must
        /// be mirrored there to keep new and reset instances alike.
        /// </summary>
        protected DispensingTolerance _Tolerance = new DispensingTolerance(25, true, 10D, true, 5D);
        /// <summary>
        /// Order matters because every lookup returns the first match; Save and DoCloneInfoFrom
        /// sort the list by capacity, but AddCan and the Cans setter leave it as it is.
        /// </summary>
        protected List<CanHeightItem> _Cans = new List<CanHeightItem>();
        protected double _CanSensorHeightMm = 380;
        protected double _OffsetAfterCanSensorMm = 2.5D;
        /// <summary>
        /// Encoder steps per millimetre: ElevatorMmToSteps multiplies by it and ElevatorStepsToMm
        /// divides by it, and both overwrite a non-positive value with 1 in place before use, which
        /// changes the stored setting too.
        /// </summary>
        protected double _ElevatorEncoderFactor = 1.58;
        protected double _ElevatorMaxHeightMm = 300;
        /// <summary>
        /// Up and down offsets used only by ElevatorMmToSteps(double, bool): the down offset both
        /// sets the lower edge of the no-shift band and is added to the target, while the up offset
        /// is subtracted.
        /// </summary>
        protected double _ElevatorSetPositionOffsetUpMm = 1;
        protected double _ElevatorSetPositionOffsetDown = 6.5D;
        /// <summary>
        /// Owning dispenser; its property is excluded from serialization and DoCloneInfoFrom does
        /// not copy it.
        /// </summary>
        protected VDispenser _Parent;
        protected CanDispenserRangeDefinition _RangeDefinition = new CanDispenserRangeDefinition();
        #endregion
        #region "Constructors"
		public VCanHeightManagementSettings() : this(null)
		{
		}
        public VCanHeightManagementSettings(VDispenser pParent) : this(pParent, false)
        {
        }
        /// <summary>
        /// Only the file name is fixed here; the folder is computed from the parent each time
        /// XmlPath is read, and Load and Save copy it into _XmlPath just before they run.
        /// </summary>
        public VCanHeightManagementSettings(VDispenser pParent, bool pIsSupported)
        {
            this._Parent = pParent;
            this._IsSupported = pIsSupported;
            base.XmlFileName = "CanHeightSettings.xml";
        }
        #endregion
        #region "Properties"
        [XmlIgnore]
        public bool IsSupported
        {
            get
            {
                return this._IsSupported;
            }
            set
            {
                this._IsSupported = value;
            }
        }
        /// <summary>
        /// Reads true only when both the stored flag and IsSupported are true, so an unsupported
        /// dispenser reports disabled whatever was loaded; the setter stores the flag alone, so
        /// switching support on later exposes the earlier stored value.
        /// </summary>
        public virtual bool Enabled
        {
            get
            {
                return this._Enabled && this._IsSupported;
            }
            set
            {
                this._Enabled = value;
            }
        }
        [XmlIgnore]
        public virtual VDispenser Parent
        {
            get
            {
                return this._Parent;
            }
            set
            {
                this._Parent = value;
            }
        }
        public DispensingTolerance Tolerance
        {
            get
            {
                return this._Tolerance;
            }
            set
            {
                this._Tolerance = value;
            }
        }
        public List<CanHeightItem> Cans
        {
            get
            {
                return this._Cans;
            }
            set
            {
                this._Cans = value;
            }
        }

        /// <summary>
        /// Clears IsNewCan before storing the item; there is no duplicate check and no re-sort, so
        /// the item stays at the end of the list until Save or a clone sorts it.
        /// </summary>
        public void AddCan(CanHeightItem pNewCan)
        {
            try
            {
                pNewCan.IsNewCan = false;
                this._Cans.Add(pNewCan);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public double CanSensorHeightMm
        {
            get
            {
                return this._CanSensorHeightMm;
            }
            set
            {
                this._CanSensorHeightMm = value;
            }
        }
        public double OffsetAfterCanSensorMm
        {
            get
            {
                return this._OffsetAfterCanSensorMm;
            }
            set
            {
                this._OffsetAfterCanSensorMm = value;
            }
        }
        public double ElevatorEncoderFactor
        {
            get
            {
                return this._ElevatorEncoderFactor;
            }
            set
            {
                this._ElevatorEncoderFactor = value;
            }
        }
        public double ElevatorMaxHeightMm
        {
            get
            {
                return this._ElevatorMaxHeightMm;
            }
            set
            {
                this._ElevatorMaxHeightMm = value;
            }
        }

        public double ElevatorSetPositionOffsetDown
        {
            get
            {
                return this._ElevatorSetPositionOffsetDown;
            }
            set
            {
                this._ElevatorSetPositionOffsetDown = value;
            }
        }
        public double ElevatorSetPositionOffsetUpMm
        {
            get
            {
                return this._ElevatorSetPositionOffsetUpMm;
            }
            set
            {
                this._ElevatorSetPositionOffsetUpMm = value;
            }
        }

        public CanDispenserRangeDefinition RangeDefinition
        {
            get
            {
                return this._RangeDefinition;
            }
            set
            {
                this._RangeDefinition = value;
            }
        }
        #endregion
        #region "Methods"
        /// <summary>
        /// Refreshes _XmlPath from the parent-derived XmlPath before the base load, so a parent
        /// assigned after construction is honoured; any exception is turned into a false return.
        /// </summary>
        public override bool Load()
        {
            bool iReturn = false;
            try
            {
                this._XmlPath = this.XmlPath;
                iReturn = base.Load();
            }
            catch
            {
                iReturn = false;
            }
            return iReturn;
        }
        /// <summary>
        /// Sorts by capacity and clears IsNewCan on every item before writing, then raises Saved
        /// only when the base save reports success; exceptions, including any thrown by Saved
        /// handlers, become a false return.
        /// </summary>
        public override bool Save()
        {
            bool iReturn = false;
            try
            {
                this._XmlPath = this.XmlPath;
                if (this._Cans != null)
                {
                    // The sort runs in place on the live list, so callers holding indexes into
                    // Cans see the new order after saving.
                    this._Cans.Sort(CanHeightItem.SortByCapacity);
                    for (int i = 0; i < this._Cans.Count; i++)
                    {
                        this._Cans[i].IsNewCan = false;
                    }
                }
                iReturn = base.Save();
                if (iReturn)
                {
                    this.OnSaved();
                }
            }
            catch
            {
                iReturn = false;
            }
            return iReturn;
        }
        /// <summary>
        /// Copies every setting from another instance except _IsSupported and _Parent, which keep
        /// their current values. Tolerance is cloned, but Cans is a new list holding the same
        /// CanHeightItem objects, and RangeDefinition is shared by reference, so edits to either
        /// through one instance show in the other. pClone must be a VCanHeightManagementSettings,
        /// or the cast throws and the exception is rethrown.
        /// </summary>
        protected override void DoCloneInfoFrom(object pClone)
        {
            try
            {
                VCanHeightManagementSettings info = (VCanHeightManagementSettings)pClone;
                this._Enabled = info._Enabled;
                this._Tolerance = (DispensingTolerance)info._Tolerance.Clone();
                this._Cans = new List<CanHeightItem>(info._Cans);
                this._Cans.Sort(CanHeightItem.SortByCapacity);
                this._CanSensorHeightMm = info._CanSensorHeightMm;
                this._OffsetAfterCanSensorMm = info._OffsetAfterCanSensorMm;
                this._CanSensorHeightMm = info._CanSensorHeightMm;
                this._OffsetAfterCanSensorMm = info._OffsetAfterCanSensorMm;
                this._ElevatorEncoderFactor = info._ElevatorEncoderFactor;
                this._ElevatorMaxHeightMm = info._ElevatorMaxHeightMm;
                this._ElevatorSetPositionOffsetUpMm = info._ElevatorSetPositionOffsetUpMm;
                this._ElevatorSetPositionOffsetDown = info._ElevatorSetPositionOffsetDown;
                this._RangeDefinition = info._RangeDefinition;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Restores the initializer values for tolerance, elevator calibration, Enabled and range
        /// definition; the Cans list and _IsSupported are left unchanged.
        /// </summary>
        protected override void SetDefaultData()
        {
            try
            {
                this._Tolerance = new DispensingTolerance(25, true, 10D, true, 5D);
                this._CanSensorHeightMm = 380;
                this._OffsetAfterCanSensorMm = 2.5D;
                this._ElevatorEncoderFactor = 1.58;
                this._ElevatorMaxHeightMm = 300;
                this._ElevatorSetPositionOffsetUpMm = 1;
                this._ElevatorSetPositionOffsetDown = 6.5D;
                this._Enabled = false;
                this._RangeDefinition = new CanDispenserRangeDefinition();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// With a parent the folder is Settings/CanHeightManagement under its DataPath; without one
        /// a fixed absolute folder is used. The getter does not read what the setter stores, so
        /// assigning XmlPath does not change where Load and Save work.
        /// </summary>
        [XmlIgnore]
        public override string XmlPath
        {
            get
            {
                if (this._Parent != null)
                {
                    return Path.Combine(this._Parent.DataPath, "Settings", "CanHeightManagement");
                }
                return "C:\\ALNONOR_SW\\DefaultCanHeightManagement";
            }
            set
            {
                base.XmlPath = value;
            }
        }
        [XmlIgnore]
        public override string XmlFileName
        {
            get
            {
                return base.XmlFileName;
            }
            set
            {
                base.XmlFileName = value;
            }
        }
        #region Public methods

        /// <summary>
        /// Returns the first item whose CanHeight equals the request exactly and skips items with
        /// no positive height; a request of zero or less returns null without searching. The match
        /// uses exact floating-point equality, so 120.0 finds an item stored as 120 but 119.9999
        /// does not.
        /// </summary>
        public CanHeightItem GetCanHeightItem(double pCanHeight)
        {
            CanHeightItem iReturn = null;
            try
            {
                bool iFinded = false;
                if (pCanHeight > 0)
                {
                    for (int i = 0; i < this._Cans.Count && !iFinded; i++)
                    {
                        if (this._Cans[i].CanHeight > 0)
                        {
                            if (this._Cans[i].CanHeight.Equals(pCanHeight))
                            {
                                iReturn = this._Cans[i];
                                iFinded = true;
                            }
                        }
                    }
                }
            }
            catch
            {
                iReturn = null;
            }
            return iReturn;
        }

        /// <summary>
        /// Makes two passes over the list. The first looks for an item whose code or description
        /// equals pCode, ignoring case; the second runs only if none matched and pCapacity is
        /// positive, taking the first item with exactly that capacity. Both passes skip items
        /// without a positive height, so any result has one. An empty code skips the first pass,
        /// and a null code throws inside the try and returns null without trying the capacity.
        /// </summary>
        public CanHeightItem GetCanHeightItem(string pCode, double pCapacity)
        {
            CanHeightItem iReturn = null;
            try
            {
                bool iFinded = false;
                if (!pCode.Equals(""))
                {
                    for (int i = 0; i < this._Cans.Count && !iFinded; i++)
                    {
                        if (this._Cans[i].CanHeight > 0)
                        {
                            if ((this._Cans[i].CanCode.Equals(pCode, StringComparison.OrdinalIgnoreCase)) ||
                                (this._Cans[i].CanDescription.Equals(pCode, StringComparison.OrdinalIgnoreCase)))
                            {
                                iReturn = this._Cans[i];
                                iFinded = true;
                            }
                        }
                    }
                }
                if(!iFinded && (pCapacity > 0))
                {
                    for (int i = 0; i < this._Cans.Count && !iFinded; i++)
                    {
                        if (this._Cans[i].CanHeight > 0)
                        {
                            if (this._Cans[i].CanCapacity.Equals(pCapacity))
                            {
                                iReturn = this._Cans[i];
                                iFinded = true;
                            }
                        }
                    }
                }
            }
            catch
            {
                iReturn = null;
            }
            return iReturn;
        }

        /// <summary>
        /// Returns the first item, in list order, whose own range tolerances accept the requested
        /// volume; once the list is sorted by capacity this is the smallest accepting capacity.
        /// Unlike the other lookups it does not skip items without a height, so the result may have
        /// CanHeight 0.
        /// </summary>
        public CanHeightItem GetCanHeightItemByRange(double pRequestedMl)
        {
            CanHeightItem iReturn = null;
            try
            {
                bool iFinded = false;
                for (int i = 0; i < this.Cans.Count && !iFinded; i++)
                {
                    if (this.Cans[i].IsValidSelectionCanByRange(pRequestedMl))
                    {
                        iReturn = this.Cans[i];
                        iFinded = true;
                    }
                }
            }
            catch (Exception)
            {
                iReturn = null;
            }
            return iReturn;
        }

        /// <summary>
        /// Divides steps by the encoder factor, so with the default 1.58, 158 steps give 100 mm.
        /// Negative counts and the value 65535 return -1 instead of a height, so callers must check
        /// for -1 before using the result.
        /// </summary>
        public double ElevatorStepsToMm(int pSteps)
        {
            try
            {
                // The replacement value is written to the field itself, so it also affects later
                // conversions and any following Save.
                if (this._ElevatorEncoderFactor <= 0)
                {
                    this._ElevatorEncoderFactor = 1;
                }
                if (pSteps < 0 || pSteps == 65535)
                {
                    return -1;
                }
                else
                {
                    return (pSteps) / this._ElevatorEncoderFactor;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// With pUseDirectionOffset set, compares the parent's current height with the target. At
        /// or above target plus the down offset, the target moves up by that offset; at or below
        /// target minus the up offset, it moves down by that offset; between the two it stays. With
        /// the defaults and a target of 100 mm: from 120 it becomes 106.5 (168 steps), from 90 it
        /// becomes 99 (156 steps), from 103 it stays 100 (158 steps). This mode needs a non-null
        /// parent.
        /// </summary>
        public int ElevatorMmToSteps(double pMm, bool pUseDirectionOffset)
        {
            int iReturn;
            E_SMSPLiftArg iDirection;
            try
            {
                if ( pUseDirectionOffset )
                {
                    iDirection = E_SMSPLiftArg.Up;
                    double iHeight = this._Parent.GetCurrentElevatorPositionMm();
                    if (iHeight >= (pMm + (this._ElevatorSetPositionOffsetDown))       )
                    {
                        iDirection = E_SMSPLiftArg.Down;
                    }
                    else if (iHeight <= (pMm - (this._ElevatorSetPositionOffsetUpMm))  )
                    {
                        iDirection = E_SMSPLiftArg.Up;
                    }
                    else
                    {
                        iDirection = E_SMSPLiftArg.NotSpecified;
                    }
                    // NotSpecified has no case, so inside the band the target passes through
                    // unshifted.
                    switch (iDirection)
                    {
                        case E_SMSPLiftArg.Down:
                            pMm += this._ElevatorSetPositionOffsetDown;
                            break;
                        case E_SMSPLiftArg.Up:
                            pMm -= this._ElevatorSetPositionOffsetUpMm;
                            break;
                    }
                }
                iReturn = this.ElevatorMmToSteps(pMm);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return iReturn;
        }
        /// <summary>
        /// Multiplies millimetres by the encoder factor and rounds to a whole step; Math.Round
        /// without a mode sends exact halves to the even step. Example: 10 mm at 1.58 is 15.8,
        /// giving 16 steps.
        /// </summary>
        public int ElevatorMmToSteps(double pMm)
        {
            try
            {
                if (this._ElevatorEncoderFactor <= 0)
                {
                    this._ElevatorEncoderFactor = 1;
                }
                return (int)Math.Round(pMm * this._ElevatorEncoderFactor, 0);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// A positive ForcedCanHeight wins: it is copied into CanHeight and used for an exact
        /// height lookup. Otherwise code or description, then capacity, are tried, and the height
        /// of any match is copied back. ManageFormulaInformationByCanHeight always runs last, so
        /// for non-null information this either returns an item, possibly a new one not in the
        /// list, or throws.
        /// </summary>
        public CanHeightItem SearchCanHeightItemAndManageFormulaInformation( DispensingFormulaInformation pInformation)
        {
            try
            {
                CanHeightItem retItem = null;
                if (pInformation != null)
                {
                    if (pInformation.ForcedCanHeight > 0 )
                    {
                        pInformation.CanHeight = pInformation.ForcedCanHeight;
                        retItem = this.GetCanHeightItem(pInformation.ForcedCanHeight);
                    }
                    else
                    {
                        retItem = this.GetCanHeightItem(pInformation.CanCode, pInformation.CanCapacity);
                        if (retItem != null)
                        {
                            pInformation.CanHeight = retItem.CanHeight;
                        }
                    }
                    retItem = this.ManageFormulaInformationByCanHeight(pInformation, retItem);
                }
                else
                {
                    retItem = null;
                }
                return retItem;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// When no stored item was found, builds one from the information itself, with the code
        /// used as both code and description, and IsNewCan set; the item is not added to Cans. The
        /// information's width is then taken from the item only if it has no positive width of its
        /// own.
        /// </summary>
        private CanHeightItem ManageFormulaInformationByCanHeight(DispensingFormulaInformation pInformation, CanHeightItem pReturn)
        {
            try
            {
                if (pReturn == null)
                {
                    pReturn = new CanHeightItem();
                    pReturn.CanHeight = pInformation.CanHeight;
                    pReturn.CanCapacity = pInformation.CanCapacity;
                    pReturn.CanCode = pInformation.CanCode;
                    pReturn.CanDescription = pInformation.CanCode;
                    pReturn.CanWidth = pInformation.CanWidth;
                    pReturn.IsNewCan = true;
                }
                if (pInformation.CanWidth <= 0)
                {
                    pInformation.CanWidth = pReturn.CanWidth;
                }
                return pReturn;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Uses the formula's own CanSelectionByRangeEnabled flag as the range switch; pFormula and
        /// its Information must be non-null here because both are read before the main overload's
        /// null checks.
        /// </summary>
        public CanHeightItem SearchCanHeightItemAndManageFormulaInformation(DispensingFormula pFormula)
        {
            try
            {
                return this.SearchCanHeightItemAndManageFormulaInformation(pFormula, pFormula.Information.CanSelectionByRangeEnabled);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// If the information names a forced height, a capacity or a code, the information-based
        /// search alone decides the result and range selection is skipped, even when that search
        /// builds a new item. Only when none of the three is present and pAllowSelectionByRange is
        /// true is TotalReqMl matched against item ranges; a hit writes its height into the
        /// information and fills a missing width. Otherwise the result is null.
        /// </summary>
        public CanHeightItem SearchCanHeightItemAndManageFormulaInformation(DispensingFormula pFormula, bool pAllowSelectionByRange)
        {
            try
            {
                CanHeightItem retItem = null;
                bool iFinded = false;
                if (pFormula != null)
                {
                    if (pFormula.Information != null)
                    {
                        if (
                            (pFormula.Information.ForcedCanHeight > 0) ||
                            (pFormula.Information.CanCapacity > 0) ||
                            (pFormula.Information.CanCode != "")
                           )
                        {
                            iFinded = true;
                            retItem = this.SearchCanHeightItemAndManageFormulaInformation(pFormula.Information);
                        }
                    }
                    if (!iFinded)
                    {
                        if (pAllowSelectionByRange)
                        {
                            CanHeightItem iSelectedByRange = this.GetCanHeightItemByRange(pFormula.TotalReqMl);
                            if (iSelectedByRange != null)
                            {
                                retItem = iSelectedByRange;
                                pFormula.Information.CanHeight = retItem.CanHeight;
                                retItem = this.ManageFormulaInformationByCanHeight(pFormula.Information, retItem);
                            }
                        }
                    }
                }
                else
                {
                    retItem = null;
                }
                return retItem;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Raised only after the base save reports success; handlers run inside Save's try block,
        /// so an exception from a handler makes Save return false even though the base save had
        /// succeeded.
        /// </summary>
        public event EventHandler Saved;
        private void OnSaved()
        {
            if (this.Saved != null)
            {
                this.Saved(this, EventArgs.Empty);
            }
        }
    }
    /// <summary>
    /// One stored container entry: code, description and capacity identify it, height and width
    /// describe it, and two tolerances decide whether it is picked by requested volume.
    /// </summary>
    public class CanHeightItem
    {
        #region Member variables
        private double _CanCapacity = 0;
        private string _CanCode = "";
        private string _CanDescription = "";
        /// <summary>
        /// Starts true, so a freshly built item counts as new until AddCan or Save sets it to
        /// false.
        /// </summary>
        private bool _IsNewCan = true;
        private double _ForcedCanHeight = 0;
        private double _CanHeight = 0;
        /// <summary>
        /// Below tolerance applies to requests smaller than the capacity and the above tolerance to
        /// larger ones; IsValidSelectionCanByRange evaluates each with GetToleranceG against the
        /// capacity.
        /// </summary>
        private DispensingTolerance _SelectionByRangeBeloveTolerance = new DispensingTolerance(1.7976931348623157E+308, false,5.0, false,100);
        private DispensingTolerance _SelectionByRangeAboveTolerance = new DispensingTolerance(10, false, 5.0, false, 0.5);
        private double _CanWidth = 0;
        #endregion

        public CanHeightItem()
        {
        }

        #region Properties
        public string CanCode
        {
            get
            {
                return _CanCode;
            }
            set
            {
                _CanCode = value;
            }
        }
        public string CanDescription
        {
            get
            {
                return _CanDescription;
            }
            set
            {
                _CanDescription = value;
            }
        }
        public double CanCapacity
        {
            get
            {
                return _CanCapacity;
            }
            set
            {
                _CanCapacity = value;
            }
        }
        public double CanHeight
        {
            get
            {
                return _CanHeight;
            }
            set
            {
                _CanHeight = value;
            }
        }
        public double CanWidth
        {
            get
            {
                return _CanWidth;
            }
            set
            {
                _CanWidth = value;
            }
        }
        public bool IsNewCan
        {
            get
            {
                return _IsNewCan;
            }
            set
            {
                _IsNewCan = value;
            }
        }
        /// <summary>
        /// True when the item has a non-empty code, a non-empty description or a positive capacity,
        /// which are the keys the code-and-capacity lookup can match; a null code or description
        /// throws inside and gives false.
        /// </summary>
        [XmlIgnore]
        public bool HasNecessaryStoreInformation
        {
            get
            {
                bool iReturn = false;
                try
                {
                    iReturn = (!_CanCode.Equals("") || (!_CanDescription.Equals("")) || (this._CanCapacity > 0));
                }
                catch
                {
                    iReturn = false;
                }
                return iReturn;
            }
        }
        /// <summary>
        /// Takes the first available label in the order description, code, capacity, with the
        /// capacity formatted through a Unit instance; an item with none of these, or any exception
        /// while building the text, gives an empty string.
        /// </summary>
        [XmlIgnore]
        public string DisplayName
        {
            get
            {
                string iReturn = "";
                try
                {
                    if (!_CanDescription.Equals(""))
                    {
                        iReturn = this._CanDescription;
                    }
                    else if (!_CanCode.Equals(""))
                    {
                        iReturn = this._CanCode;
                    }
                    else if (this._CanCapacity > 0)
                    {
                        Unit iCapacityUnit = new Unit(0, "Lt", "Lt", 1000.0, 0, 3, false, false);
                        iReturn = iCapacityUnit.GetStringFromMl(this._CanCapacity);
                    }
                }
                catch
                {
                }
                return iReturn;
            }
        }
        [XmlIgnore]
        public double ForcedCanHeight
        {
            get
            {
                return this._ForcedCanHeight;
            }
            set
            {
                this._ForcedCanHeight = value;
            }
        }

        public DispensingTolerance SelectionByRangeBeloveTolerance
        {
            get
            {
                return this._SelectionByRangeBeloveTolerance;
            }
            set
            {
                this._SelectionByRangeBeloveTolerance = value;
            }
        }
        public DispensingTolerance SelectionByRangeAboveTolerance
        {
            get
            {
                return this._SelectionByRangeAboveTolerance;
            }
            set
            {
                this._SelectionByRangeAboveTolerance = value;
            }
        }
        #endregion

        #region "Static methods"
        /// <summary>
        /// Comparison for List.Sort: ascending by capacity, then by CanCode, then by CanDescription
        /// with culture-aware string CompareTo. Example: an item of 1000 sorts before one of 4000,
        /// and two items of 1000 with codes B and A sort as A, B.
        /// </summary>
        public static int SortByCapacity(CanHeightItem pCan1, CanHeightItem pCan2)
        {
            int iReturn;
            try
            {
                iReturn = -1;
                if (pCan1 == null)
                {
                    if (pCan2 == null)
                    {
                        iReturn = 0;
                    }
                    else
                    {
                        iReturn = -1;
                    }
                }
                else
                {
                    if (pCan2 == null)
                    {
                        iReturn = -1;
                    }
                    else
                    {
                        iReturn = pCan1.CanCapacity.CompareTo(pCan2.CanCapacity);
                        if (iReturn == 0)
                        {
                            iReturn = pCan1.CanCode.CompareTo(pCan2.CanCode);
                            if (iReturn == 0)
                            {
                                iReturn = pCan1.CanDescription.CompareTo(pCan2.CanDescription);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return iReturn;
        }
        #endregion
        #region "Methods"

        /// <summary>
        /// Accepts a positive request equal to the capacity, a smaller one no further below it than
        /// the below tolerance's offset, or a larger one no further above it than the above
        /// tolerance's offset. For a capacity of 1000 and a below offset of 50, requests from 950
        /// to 1000 pass. Zero or negative requests, and any exception, give false.
        /// </summary>
        public bool IsValidSelectionCanByRange(double pRequestedMl)
        {
            bool iReturn = false;
            try
            {
                if (pRequestedMl > 0)
                {
                        if (pRequestedMl == this._CanCapacity)
                        {
                            iReturn = true;
                        }
                        else if (pRequestedMl < this._CanCapacity)
                        {
                            double iToleranceOffset = this._SelectionByRangeBeloveTolerance.GetToleranceG(this._CanCapacity);
                            if (pRequestedMl >= this._CanCapacity - iToleranceOffset)
                            {
                                iReturn = true;
                            }
                        }
                        else
                        {
                            double iToleranceOffset = this._SelectionByRangeAboveTolerance.GetToleranceG(this._CanCapacity);
                            if (pRequestedMl <= this._CanCapacity + iToleranceOffset)
                            {
                                iReturn = true;
                            }
                        }
                }
            }
            catch
            {
                iReturn = false;
            }
            return iReturn;
        }
        #endregion
    }

    /// <summary>
    /// Pairs a width range and a height range, each starting with the default window of
    /// CanDispenserRangeDefinitionItem.
    /// </summary>
    public class CanDispenserRangeDefinition
    {
        #region "Member variables"
        private CanDispenserRangeDefinitionItem _CanWidthRange = new CanDispenserRangeDefinitionItem();
        private CanDispenserRangeDefinitionItem _CanHeightRange = new CanDispenserRangeDefinitionItem();
        #endregion
        #region "Constructors"
        public CanDispenserRangeDefinition()
        {
        }
        #endregion
        #region "Properties"
        public CanDispenserRangeDefinitionItem CanWidthRange
        {
            get
            {
                return this._CanWidthRange;
            }
            set
            {
                this._CanWidthRange = value;
            }
        }
        public CanDispenserRangeDefinitionItem CanHeightRange
        {
            get
            {
                return this._CanHeightRange;
            }
            set
            {
                this._CanHeightRange = value;
            }
        }
        #endregion
        #region "Methods"
        /// <summary>
        /// A null item gives ValueNotSpecified; otherwise its width and height are graded by the
        /// overload below.
        /// </summary>
        public E_ValidCanRangeResult IsValidCan(CanHeightItem pCanItem)
        {
            try
            {
                E_ValidCanRangeResult iReturn = E_ValidCanRangeResult.ValueNotSpecified;
                if (pCanItem != null)
                {
                    iReturn = this.IsValidCan(pCanItem.CanWidth, pCanItem.CanHeight);
                }
                return iReturn;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Grades height and width separately and returns whichever result has the larger
        /// underlying enum value. A width of zero or less counts as Ok instead of being graded, and
        /// a null range leaves its part as ValueNotSpecified.
        /// </summary>
        public E_ValidCanRangeResult IsValidCan(double pCanWidth, double pCanHeight)
        {
            try
            {
                E_ValidCanRangeResult iReturn = E_ValidCanRangeResult.ValueNotSpecified;
                E_ValidCanRangeResult iHeight = E_ValidCanRangeResult.ValueNotSpecified;                
                if (this._CanHeightRange != null)
                {
                    iHeight = this._CanHeightRange.IsValidValue(pCanHeight);
                }
                if (this._CanWidthRange != null)
                {
                    if (pCanWidth <= 0)
                    {
                        iReturn = E_ValidCanRangeResult.Ok;
                    }
                    else
                    {
                        iReturn = this._CanWidthRange.IsValidValue(pCanWidth);
                    }
                }

                return (E_ValidCanRangeResult)Math.Max((int)iHeight, (int)iReturn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
    public class CanDispenserRangeDefinitionItem
    {
        /// <summary>
        /// Defaults admit every non-negative value into the window; the warning offsets below carve
        /// Warning bands out of its edges.
        /// </summary>
        private double _Min = 0;
        private double _Max = Double.MaxValue;
        private double _MaxWarningOffset = 0;
        private double _MinWarningOffset = 0;
        #region "Constructors"
        public CanDispenserRangeDefinitionItem()
        {
        }
        public double Min
        {
            get
            {
                return this._Min;
            }
            set
            {
                this._Min = value;
            }
        }
        public double Max
        {
            get
            {
                return this._Max;
            }
            set
            {
                this._Max = value;
            }
        }
        public double MaxWarningOffset
        {
            get
            {
                return this._MaxWarningOffset;
            }
            set
            {
                this._MaxWarningOffset = value;
            }
        }
        public double MinWarningOffset
        {
            get
            {
                return this._MinWarningOffset;
            }
            set
            {
                this._MinWarningOffset = value;
            }
        }
        #endregion
        #region "Methods"
        /// <summary>
        /// Negative values give ValueNotSpecified, values outside Min to Max give Failed, values
        /// within MinWarningOffset above Min or MaxWarningOffset below Max give Warning, and all
        /// others give Ok. With Min 100, Max 400 and both offsets 10, 50 fails, 105 and 395 warn,
        /// and 200 is Ok. With the defaults, 0 equals Min with a zero offset and so gives Warning.
        /// </summary>
        public E_ValidCanRangeResult IsValidValue(double pValue)
        {
            try
            {
                E_ValidCanRangeResult iReturn = E_ValidCanRangeResult.ValueNotSpecified;
                if (pValue >= 0)
                {
                    if ((pValue < this._Min) || (pValue > this._Max))
                    {
                        iReturn = E_ValidCanRangeResult.Failed;
                    }
                    else if ((pValue >= this._Min && pValue <= this._Min + this._MinWarningOffset) || (pValue >= this._Max - this._MaxWarningOffset && pValue <= this._Max))
                    {
                        iReturn = E_ValidCanRangeResult.Warning;
                    }
                    else
                    {
                        iReturn = E_ValidCanRangeResult.Ok;
                    }
                }
                else
                {
                    iReturn = E_ValidCanRangeResult.ValueNotSpecified;
                }
                return iReturn;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }

    public delegate void CanHeightItemNotFoundEventHandler(object sender, CanHeightItemNotFoundEventArgs e);
    /// <summary>
    /// Carries the item that was not found and a Result, starting as NotSpecified, that receivers
    /// can set through its public setter.
    /// </summary>
    public class CanHeightItemNotFoundEventArgs : EventArgs
    {
        private CanHeightItem _Item = null;
        private E_CanHeightItemNotFoundResult _Result = E_CanHeightItemNotFoundResult.NotSpecified;
        #region "Constructors"
        public CanHeightItemNotFoundEventArgs()
            : base()
        {
        }
        public CanHeightItemNotFoundEventArgs(CanHeightItem pItem)
            : this()
        {
            this._Item = pItem;
        }
        #endregion
        #region "Properties"
        public CanHeightItem Item
        {
            get
            {
                return this._Item;
            }
            set
            {
                this._Item = value;
            }
        }
        public E_CanHeightItemNotFoundResult Result
        {
            get
            {
                return this._Result;
            }
            set
            {
                this._Result = value;
            }
        }
        #endregion
    }
    public class MoveElevatorToCanHeightArgs
    {
        #region "Member variables"
        private CanHeightItem _Item = null;
        #endregion
        #region "Constructors"
        public MoveElevatorToCanHeightArgs()
            : base()
        {
        }
        public MoveElevatorToCanHeightArgs(CanHeightItem pItem)
            : this()
        {
            this._Item = pItem;
        }
        #endregion
        #region "Properties"
        public CanHeightItem Item
        {
            get
            {
                return this._Item;
            }
            set
            {
                this._Item = value;
            }
        }
        #endregion
    }

    /// <summary>
    /// Result starts as Failed, so whoever fills this in must set it explicitly to report any other
    /// outcome; the detected height and sensor flag start at 0 and false.
    /// </summary>
    public class MoveElevatorToCanHeightResult
    {
        #region "Member variables"
        private CanHeightItem _Item = null;
        private double _DetectedCanHeight = 0;
        private bool _DetectedCanSensor = false;
        private E_MoveElevatorToCanHeightResult _Result = E_MoveElevatorToCanHeightResult.Failed;
        #endregion
        #region "Constructors"
        public MoveElevatorToCanHeightResult() 
        {
        }
        public MoveElevatorToCanHeightResult(CanHeightItem pItem)
            : this()
        {
            this._Item = pItem;
        }
        #endregion
        #region "Properties"
        public CanHeightItem Item
        {
            get
            {
                return this._Item;
            }
            set
            {
                this._Item = value;
            }
        }
        public E_MoveElevatorToCanHeightResult Result
        {
            get
            {
                return this._Result;
            }
            set
            {
                this._Result = value;
            }
        }
        public double DetectedCanHeight
        {
            get
            {
                return this._DetectedCanHeight;
            }
            set
            {
                this._DetectedCanHeight = value;
            }
        }
        public bool DetectedCanSensor
        {
            get
            {
                return this._DetectedCanSensor;
            }
            set
            {
                this._DetectedCanSensor = value;
            }
        }
        #endregion
    }

    public delegate void CanHeightItemCheckFailedEventHandler(object sender, CanHeightItemCheckFailedEventArgs e);
    /// <summary>
    /// Wraps a move result together with a Result that starts as NotSpecified; unlike
    /// CanHeightItemNotFoundEventArgs, it does not derive from EventArgs.
    /// </summary>
    public class CanHeightItemCheckFailedEventArgs
    {
        #region "Member variables"
        private MoveElevatorToCanHeightResult _ElevatorMovedResult;
        private E_CanHeighItemCheckFailedResult _Result = E_CanHeighItemCheckFailedResult.NotSpecified;
        #endregion
        #region "Constructors"
        public CanHeightItemCheckFailedEventArgs()
            : base()
        {
        }
        public CanHeightItemCheckFailedEventArgs(MoveElevatorToCanHeightResult pElevatorMovedResult)
            : this()
        {
            this._ElevatorMovedResult = pElevatorMovedResult;
        }
        #endregion
        #region "Properties"
        public MoveElevatorToCanHeightResult ElevatorMovedResult
        {
            get
            {
                return this._ElevatorMovedResult;
            }
            set
            {
                this._ElevatorMovedResult = value;
            }
        }
        public E_CanHeighItemCheckFailedResult Result
        {
            get
            {
                return this._Result;
            }
            set
            {
                this._Result = value;
            }
        }
        #endregion
    }
}
