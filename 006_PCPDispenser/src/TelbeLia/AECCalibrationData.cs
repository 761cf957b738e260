/*
 * Models calibration data for one dispenser as a list of 32 circuit entries. Each entry owns a
 * list of volumetric thresholds, and each threshold owns one set of gravimetric speed settings.
 * The list classes narrow their base collections so that only the matching concrete types can be
 * added or inserted; any other item, including null, raises InvalidCastException. Parent links
 * point upward: settings to threshold, threshold to its list, and list to calibration entry.
 * AECVolumetricThresholdDataList.ValidateData reassigns these links once items sit in their list,
 * and CalculateSteps and GetDataForCalibration walk them. The drop-settings class converts between
 * drop counts and step or millilitre values using the owning entry's per-drop figures.
 */
using System;
using System.Collections.Generic;
using VelvoVex;


namespace TelbeLia
{
    /// <summary>
    /// Holds the calibration entries of one dispenser, where index i holds circuit i + 1. The
    /// indexer and the Add and Insert overloads are declared with new, so a call made through a
    /// base-typed reference reaches the base members and skips these type checks.
    /// </summary>
    [Serializable]
    public class AECCalibrationDataList : VolumetricCalibrationDataList
    {
        public AECCalibrationDataList() : base()
        {
        }

        public AECCalibrationDataList(AECDispenser pParent) : base(pParent)
        {
        }


        /// <summary>
        /// Reads and writes the underlying List&lt;IVolumetricCalibrationData&gt;. The getter
        /// throws InvalidCastException if a slot holds another implementation, and
        /// ArgumentOutOfRangeException for an index outside 0..Count-1.
        /// </summary>
        public new AECCalibrationData this[int index]
        {
            set
            {
                ((List<IVolumetricCalibrationData>)this)[index] = value;
            }
            get
            {
                try
                {
                    return (AECCalibrationData)((List<IVolumetricCalibrationData>)this)[index];
                }
                catch (Exception err)
                {
                    throw err;
                }
            }
        }





        /// <summary>
        /// Calls List&lt;T&gt;.Add directly, so any Add that the base list class declares does not
        /// run for this item.
        /// </summary>
        public new void Add(AECCalibrationData item)
        {
            try
            {
                ((List<IVolumetricCalibrationData>)this).Add(item);
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// Stores the item only when its runtime type is AECCalibrationData. A null item fails the
        /// is test, so it also throws InvalidCastException.
        /// </summary>
        public new void Add(IVolumetricCalibrationData item)
        {
            try
            {
                if (item is AECCalibrationData)
                {
                    ((List<IVolumetricCalibrationData>)this).Add(item);
                }
                else
                {
                    throw new InvalidCastException();
                }
            }
            catch (Exception err)
            {
                throw err;
            }
        }




        public new void Insert(int index, AECCalibrationData item)
        {
            try
            {
                ((List<IVolumetricCalibrationData>)this).Insert(index, item);
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// Same runtime check as the interface Add. Index limits come from List&lt;T&gt;.Insert,
        /// which allows any index from 0 to Count inclusive.
        /// </summary>
        public new void Insert(int index, IVolumetricCalibrationData item)
        {
            try
            {
                if (item is AECCalibrationData)
                {
                    ((List<IVolumetricCalibrationData>)this).Insert(index, item);
                }
                else
                {
                    throw new InvalidCastException();
                }
            }
            catch (Exception err)
            {
                throw err;
            }
        }



        /// <summary>
        /// Overload resolution picks this method when the argument's static type is AECDispenser. A
        /// VDispenser-typed reference goes to the override below, which checks the runtime type
        /// instead.
        /// </summary>
        new public void SetParent(AECDispenser pParent)
        {
            _Parent = pParent;
        }

        /// <summary>
        /// Stores the dispenser only if it is an AECDispenser at run time. Null or any other
        /// dispenser type throws InvalidCastException and leaves _Parent unchanged.
        /// </summary>
        public override void SetParent(VDispenser pParent)
        {
            try
            {
                if (pParent is AECDispenser)
                {
                    _Parent = pParent;
                }
                else
                {
                    throw new InvalidCastException();
                }
            }
            catch (Exception err)
            {
                throw err;
            }
        }



        /// <summary>
        /// Rebuilds the list from scratch as 32 entries for circuits 1 to 32 and loads each one. If
        /// an entry fails to load, it stays in the list and the loop continues; only the result
        /// turns false. Any exception is swallowed and reported as false.
        /// </summary>
        public override bool LoadAll()
        {
            bool retVal = false;

            try
            {
                // Clearing first makes index i correspond to circuit i + 1, which the Load call on
                // index i depends on.
                this.Clear();
                retVal = true;

                for (int i = 0; i < 32; i++)
                {
                    this.Add(new AECCalibrationData(this, i + 1));
                    if (((List<IVolumetricCalibrationData>)this)[i].Load() == false)
                    {
                        // Se si deve considerare la funzione come non riuscita comunque ritorno false.

                        retVal = false;
                    }
                }


                // If any circuit failed, the entries stay as loaded but the multi-canister load is
                // skipped, and the method returns false.
                if (retVal)
                {
                    // Se le calibrazioni sono caricate con successo, si posso caricare anhe i dati della gestione multi-canister.

                    retVal = _MultiCanister.Load();
                }
            }
            catch
            {
                // An exception partway through leaves the list holding only the entries created up
                // to that point.
                retVal = false;
            }

            return retVal;
        }


        public override bool SaveAll()
        {
            return base.SaveAll();
        }


        /// <summary>
        /// Converts a 1-based circuit number to a 0-based index: circuit 1 reads index 0 and
        /// circuit 32 reads index 31. Circuit 0 or a number above Count makes the list throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public AECCalibrationData GetItemFromCircuit(int pCircuit)
        {
            try
            {
                return this[pCircuit - 1];
            }
            catch (Exception err)
            {
                throw err;
            }
        }


        /// <summary>
        /// Uses the same clear-and-rebuild pattern as LoadAll, but each new entry imports from the
        /// given path instead of loading. No multi-canister step follows, and a failed import still
        /// keeps its entry.
        /// </summary>
        public bool ImportFromTintWise(string pTintWiseDataPath)
        {
            bool retVal = false;

            try
            {
                this.Clear();
                retVal = true;

                for (int i = 0; i < 32; i++)
                {
                    this.Add(new AECCalibrationData(this, i + 1));
                    if (this[i].ImportFromTintWise(pTintWiseDataPath) == false)
                    {
                        // Se si deve considerare la funzione come non riuscita comunque ritorno false.

                        retVal = false;
                    }
                }
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }



        /// <summary>
        /// These two overrides replace the base values with the AECDefault constants. The threshold
        /// and threshold-list classes below repeat the same pair.
        /// </summary>
        public override double MaxSpeed
        {
            get { return AECDefault.MaxSpeed; }
        }

        public override double DefaultVolumetricCalibration
        {
            get { return AECDefault.DefaultVolumetricCalibration; }
        }
    }



    /// <summary>
    /// Represents one volumetric threshold. It adds optional rounding to whole drops, a suck-back
    /// wait time and its own gravimetric settings object, which points back to this threshold
    /// through its Parent.
    /// </summary>
    [Serializable]
    public class AECVolumetricThresholdData : VolumetricThresholdData, ICloneable
    {
        public AECVolumetricThresholdData() : base()
        {
        }

        /// <summary>
        /// The first two constructors leave the extra members at their field initial values: no
        /// drop rounding and a 3000 ms suck-back wait.
        /// </summary>
        public AECVolumetricThresholdData(double pML, double pSpeedPerc, double pTolerancePerc, double pFactor, bool pHasPoints) : base(pML, pSpeedPerc, pTolerancePerc, pFactor, pHasPoints)
        {
        }

        public AECVolumetricThresholdData(double pML, double pSpeedPerc, double pTolerancePerc, double pFactor, bool pHasPoints, bool pRoundCalibrationAtDrop) : this(pML, pSpeedPerc, pTolerancePerc, pFactor, pHasPoints, pRoundCalibrationAtDrop, 3000)
        {
        }

        /// <summary>
        /// Supplies a fresh settings object; the next constructor links it back to this threshold.
        /// </summary>
        public AECVolumetricThresholdData(double pML, double pSpeedPerc, double pTolerancePerc, double pFactor, bool pHasPoints, bool pRoundCalibrationAtDrop, int pSuckBackWaitingTimeMSec) : this(pML, pSpeedPerc, pTolerancePerc, pFactor, pHasPoints, pRoundCalibrationAtDrop, pSuckBackWaitingTimeMSec, new PCPGravimetricCalibrationSpeedData())
        {
        }

        /// <summary>
        /// The base constructor runs first, and these assignments then overwrite the field initial
        /// values. A null pGravimetricData throws NullReferenceException when its Parent is set.
        /// </summary>
        public AECVolumetricThresholdData(double pML, double pSpeedPerc, double pTolerancePerc, double pFactor, bool pHasPoints, bool pRoundCalibrationAtDrop, int pSuckBackWaitingTimeMSec, PCPGravimetricCalibrationSpeedData pGravimetricData) : base(pML, pSpeedPerc, pTolerancePerc, pFactor, pHasPoints)
        {
            _RoundCalibrationAtDrop = pRoundCalibrationAtDrop;
            _SuckBackWaitingTimeMSec = pSuckBackWaitingTimeMSec;
            _GravimetricCalibrationData = pGravimetricData;
            _GravimetricCalibrationData.Parent = this;
        }



        private bool _RoundCalibrationAtDrop = false;
        private int _SuckBackWaitingTimeMSec = 3000;
        private PCPGravimetricCalibrationSpeedData _GravimetricCalibrationData = new PCPGravimetricCalibrationSpeedData();


        public int SuckBackWaitingTimeMSec
        {
            get { return _SuckBackWaitingTimeMSec; }
            set { _SuckBackWaitingTimeMSec = value; }
        }

        public bool RoundCalibrationAtDrop
        {
            get { return _RoundCalibrationAtDrop; }
            set { _RoundCalibrationAtDrop = value; }
        }

        /// <summary>
        /// The setter does not change the new object's Parent.
        /// AECVolumetricThresholdDataList.ValidateData reassigns it for every item in the list.
        /// </summary>
        public PCPGravimetricCalibrationSpeedData GravimetricCalibrationData
        {
            get { return _GravimetricCalibrationData; }
            set { _GravimetricCalibrationData = value; }
        }


        /// <summary>
        /// After base initialization, replaces the settings object with a new one already parented
        /// to this threshold, discarding any earlier settings values.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
            
            _GravimetricCalibrationData = new PCPGravimetricCalibrationSpeedData(this);
        }

        /// <summary>
        /// When rounding is on, snaps the base step count to the nearest whole number of drops. For
        /// example, with 47 steps and 10 steps per drop, 4.7 rounds to 5, giving 50. Math.Round
        /// rounds halves to even, so 45 steps give 4.5, then 4, then 40. Any failure during
        /// rounding, such as a missing parent or a parent of the wrong type, is swallowed and the
        /// unrounded base result is returned.
        /// </summary>
        public override int CalculateSteps(double pReqML)
        {
            try
            {
                int retVal = base.CalculateSteps(pReqML);

                if (_RoundCalibrationAtDrop)
                {
                    try
                    {
                        // In teoria si ermane in circuito, quindi il parent dovrebbe essere AECCalibrationData !!

                        AECCalibrationData tC = (AECCalibrationData)_Parent.Parent;

                        // A per-drop step count of zero or less cannot be divided by, so the base
                        // result is kept.
                        if (tC.OneDropSteps > 0.0)
                        {
                            // Troncare gli stepss ad un drop.

                            double tDrops = Math.Round(((double)retVal) / tC.OneDropSteps, 0);

                            // For example, 4 steps at 10 steps per drop gives 0.4, which rounds to
                            // 0 drops, so the original 4 steps are kept instead of being reduced
                            // to 0.
                            if (tDrops > 0.0)
                            {
                                // Basta che non ne aveva nessuna lo ignoro.

                                retVal = (int)Math.Round(tDrops * tC.OneDropSteps, 0);
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                return retVal;
            }
            catch (Exception err)
            {
                throw err;
            }
        }



        public override double MaxSpeed
        {
            get { return AECDefault.MaxSpeed; }
        }

        public override double DefaultVolumetricCalibration
        {
            get { return AECDefault.DefaultVolumetricCalibration; }
        }


        /// <summary>
        /// MemberwiseClone makes a shallow copy. The clone shares the same gravimetric settings
        /// object, and that object's Parent still points to the original threshold.
        /// </summary>
        public object Clone()
        {
            try
            {
                return this.MemberwiseClone();
            }
            catch (Exception err)
            {
                throw err;
            }
        }
    }

    

        
    /// <summary>
    /// Typed thresholds of one calibration entry. Unlike the calibration list above, Add and Insert
    /// here go through base.Add and base.Insert, so any logic the base list class defines for them
    /// does run.
    /// </summary>
    [Serializable]
    public class AECVolumetricThresholdDataList : VolumetricThresholdDataList
    {
        public AECVolumetricThresholdDataList(AECCalibrationData pParent) : base(pParent)
        {
        }

        /// <summary>
        /// Throws InvalidCastException when a slot holds a threshold of another type.
        /// </summary>
        public new AECVolumetricThresholdData this[int index]
        {
            set
            {
                ((List<IVolumetricThresholdData>)this)[index] = value;
            }
            get
            {
                try
                {
                    return (AECVolumetricThresholdData)((List<IVolumetricThresholdData>)this)[index];
                }
                catch (Exception err)
                {
                    throw err;
                }
            }
        }


        public new void Add(AECVolumetricThresholdData item)
        {
            try
            {
                base.Add(item);
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// Accepts only AECVolumetricThresholdData at run time; null or any other implementation
        /// throws InvalidCastException.
        /// </summary>
        public new void Add(IVolumetricThresholdData item)
        {
            try
            {
                if (item is AECVolumetricThresholdData)
                {
                    base.Add(item);
                }
                else
                {
                    throw new InvalidCastException();
                }
            }
            catch (Exception err)
            {
                throw err;
            }
        }



        public new void Insert(int index, AECVolumetricThresholdData item)
        {
            try
            {
                base.Insert(index, item);
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        public new void Insert(int index, IVolumetricThresholdData item)
        {
            try
            {
                if (item is AECVolumetricThresholdData)
                {
                    base.Insert(index, item);
                }
                else
                {
                    throw new InvalidCastException();
                }
            }
            catch (Exception err)
            {
                throw err;
            }
        }




        /// <summary>
        /// Looks up the threshold that matches _FastCalibrationML. When there is no match, returns
        /// a new default threshold that is not in the list, so edits made to it are not stored.
        /// XmlIgnore keeps this computed value out of XML.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public new AECVolumetricThresholdData GlobalThreshold
        {
            get
            {
                int index = this.GetIndexFromML(_FastCalibrationML);
                if (index >= 0)
                {
                    return this[index];
                }
                else
                {
                    return new AECVolumetricThresholdData();
                }
            }
        }




        /// <summary>
        /// Follows the same lookup as GlobalThreshold for any volume. A negative index yields a new
        /// threshold that is not in the list.
        /// </summary>
        public AECVolumetricThresholdData GetThresholdFromML(double pML)
        {
            try
            {
                int index = this.GetIndexFromML(pML);
                if (index >= 0)
                {
                    return this[index];
                }
                else
                {
                    return new AECVolumetricThresholdData();
                }
            }
            catch (Exception err)
            {
                throw err;
            }
        }





        /// <summary>
        /// Repairs the list in place, reloads defaults when it is empty, then relinks parents. The
        /// loop runs backwards so that RemoveAt does not shift unvisited items. For example,
        /// volumes [0.5, 0, 3] become [0.5, 3].
        /// </summary>
        public override void ValidateData()
        {
            try
            {
                // Gestione errori.

                for (int i = this.Count - 1; i >= 0; i--)
                {
                    // A factor of zero or less is reset to 1. This also happens to items that the
                    // volume check below then removes.
                    if (((List<IVolumetricThresholdData>)this)[i].Factor <= 0)
                    {
                        ((List<IVolumetricThresholdData>)this)[i].Factor = 1;
                    }

                    // Thresholds without a positive volume are removed entirely rather than
                    // repaired.
                    if (((List<IVolumetricThresholdData>)this)[i].ML <= 0)
                    {
                        this.RemoveAt(i);
                    }
                }


                // Caricamento valori di default.

                if (this.Count == 0)
                {
                    // Nessuna soglia. Carico una serie di default.

                    this.Add(new AECVolumetricThresholdData(0.33, 0, 10, 1, false, true, 3000, new PCPGravimetricCalibrationSpeedData(0.04, 2, 4, 0.5, 0.02, 15)));
                    // Like the 0.33 mL entry above, the arguments are mL, speed %, tolerance %,
                    // factor, has-points, round-at-drop and suck-back ms. The settings arguments
                    // are tail, security factor, ramp security factor, calibration quantity mL,
                    // increase-min mL and increase timeout s. Of the four defaults, only the 0.33
                    // mL threshold rounds to drops.
                    this.Add(new AECVolumetricThresholdData(3, 10, 5, 1, false, false, 3000, new PCPGravimetricCalibrationSpeedData(0.5, 1.5, 2.5, 1.0, 0.1, 15)));
                    this.Add(new AECVolumetricThresholdData(10, 30, 1, 1, false, false, 3000, new PCPGravimetricCalibrationSpeedData(2, 1.3, 2.0, 10.0, 0.5, 5)));
                    this.Add(new AECVolumetricThresholdData(50, 60, 1, 1, false, false, 3000, new PCPGravimetricCalibrationSpeedData(6, 1.3, 2.0, 30.0, 1.0, 5)));
                }


                // Assegno i parent e i correttori.

                for (int i = 0; i < this.Count; i++)
                {
                    ((List<IVolumetricThresholdData>)this)[i].Parent = this;

                    // Assegno il parent del GravimetricCalibrationData adesso da fare qui perchè solo ora il 
                    // dato è inserito nella lista di appartenenza.

                    this[i].GravimetricCalibrationData.Parent = this[i];
                }
            }
            catch (Exception err)
            {
                throw err;
            }
        }


        public override double MaxSpeed
        {
            get { return AECDefault.MaxSpeed; }
        }


        public override double DefaultVolumetricCalibration
        {
            get { return AECDefault.DefaultVolumetricCalibration; }
        }
    }



    /// <summary>
    /// Holds the gravimetric-calibration settings of one threshold. GetDataForCalibration combines
    /// them with the threshold's speed, the calibration entry's suck-back values and the circuit's
    /// board position to build a device request.
    /// </summary>
    [Serializable]
    public class PCPGravimetricCalibrationSpeedData // Tiene conto dello stato di Ramping.
    {
        public PCPGravimetricCalibrationSpeedData()
        {
        }

        public PCPGravimetricCalibrationSpeedData(AECVolumetricThresholdData pParent)
        {
            _Parent = pParent;
        }

        /// <summary>
        /// Leaves Parent null. The threshold constructor or the list's ValidateData links it later.
        /// </summary>
        public PCPGravimetricCalibrationSpeedData(double pTail, double pSecurityFactor, double pRampSecurityFactor, double pCalQuantityML, double pIncreaseMinML, int pIncreaseTimeOutSec) : this(null, pTail, pSecurityFactor, pRampSecurityFactor, pCalQuantityML, pIncreaseMinML, pIncreaseTimeOutSec)
        {
        }

        /// <summary>
        /// Unlike the property setters, this constructor stores zero or negative security factors
        /// unchecked. ValidateData replaces them with defaults.
        /// </summary>
        public PCPGravimetricCalibrationSpeedData(AECVolumetricThresholdData pParent, double pTail, double pSecurityFactor, double pRampSecurityFactor, double pCalQuantityML, double pIncreaseMinML, int pIncreaseTimeOutSec)
        {
            _Tail = pTail;
            _RampSecurityFactor = pRampSecurityFactor;
            _SecurityFactor = pSecurityFactor;
            _CalQuantityML = pCalQuantityML;
            _IncreaseMinML = pIncreaseMinML;
            _IncreaseTimeOutSec = pIncreaseTimeOutSec;
            _Parent = pParent;
        }



        /// <summary>
        /// No constructor sets this field, so it starts as false.
        /// </summary>
        private bool _IsRampEnabled;
        /// <summary>
        /// XmlIgnore on the property means XML loading leaves this null until the list's
        /// ValidateData relinks it.
        /// </summary>
        private AECVolumetricThresholdData _Parent;



        private double _Tail = 3.0;


        public double Tail
        {
            get { return _Tail; }
            set { _Tail = value; }
        }




        private double _SecurityFactor = 1.2;


        /// <summary>
        /// Values of zero or less are ignored without error; for example, assigning -1 keeps 1.2.
        /// </summary>
        public double SecurityFactor
        {
            get { return _SecurityFactor; }
            set 
            {
                if (value > 0.0) 
                {
                    _SecurityFactor = value; 
                }
            }
        }
        public bool IsRampEnabled
        {
            get { return _IsRampEnabled; }
            set { _IsRampEnabled = value; }
        }

        private double _RampSecurityFactor = 1.5;


        /// <summary>
        /// Same guard as SecurityFactor: a non-positive value leaves the previous one in place.
        /// </summary>
        public double RampSecurityFactor
        {
            get { return _RampSecurityFactor; }
            set 
            {
                if (value > 0.0) 
                {
                    _RampSecurityFactor = value; 
                }
            }
        }





        private double _CalQuantityML = 30.0;


        public double CalQuantityML
        {
            get { return _CalQuantityML; }
            set { _CalQuantityML = value; }
        }





        private double _IncreaseMinML = 1.0;


        public double IncreaseMinML
        {
            get { return _IncreaseMinML; }
            set { _IncreaseMinML = value; }
        }





        private int _IncreaseTimeOutSec = 5;


        public int IncreaseTimeOutSec
        {
            get { return _IncreaseTimeOutSec; }
            set { _IncreaseTimeOutSec = value; }
        }


        [System.Xml.Serialization.XmlIgnore()]
        public AECVolumetricThresholdData Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }




        /// <summary>
        /// Replaces the tail, both security factors and the calibration quantity with the given
        /// defaults when they are zero or negative.
        /// </summary>
        public void ValidateData(double pSpeedPercDefault, double pCalQuantityMLDefault, double pTailDefault, double pSecurityFactorDefault)
        {
            try
            {
                if (_Tail <= 0.0)
                {
                    _Tail = pTailDefault;
                }

                if (_SecurityFactor <= 0.0)
                {
                    _SecurityFactor = pSecurityFactorDefault;
                }

                if (_RampSecurityFactor <= 0.0)
                {
                    _RampSecurityFactor = pSecurityFactorDefault;
                }

                if (_CalQuantityML <= 0.0)
                {
                    _CalQuantityML = pCalQuantityMLDefault;
                }
            }
            catch (Exception err)
            {
                throw err;
            }
        }





        /// <summary>
        /// Builds one calibration request from these settings. Each mL quantity is multiplied by
        /// pSW before being converted to device weight. The three Parent links (threshold, list,
        /// calibration entry) must all be set, or a NullReferenceException propagates.
        /// </summary>
        public PCPGetGravimetricCalibrationResult GetDataForCalibration(double pSW)
        {
            try
            {
                PCPGetGravimetricCalibrationResult retVal = new PCPGetGravimetricCalibrationResult();

                // A non-positive pSW would give zero or negative weights, so it is replaced by
                // 1.0, which leaves quantities unscaled.
                if (pSW <= 0.0)
                {
                    pSW = 1.0;
                }

                // Climbs from the threshold to its list, then to the calibration entry, to get the
                // circuit number.
                int tCircuit = _Parent.Parent.Parent.Circuit;                                                // Circuit

                // SetPrimaryPump below receives PumpNumberOnBoard minus one.
                AECBoardIndexCircuits tIndexCircuit = new AECBoardIndexCircuits(tCircuit);

                // Converts the threshold's speed percentage to an absolute speed. For example, 30
                // % with a MaxSpeed of 1000 gives 300.
                int tPumpSpeed = (int)Math.Round((_Parent.SpeedPerc * AECDefault.MaxSpeed) / 100.0, 0);  // Speed

                // For example, a calibration quantity of 0.5 mL with pSW 1.2 converts 0.6 and
                // truncates the result to uint.
                uint tDevWeight = (uint)AECDefault.ConvertGramsToSAETDeviceWeight(_CalQuantityML * pSW); // Quantity


                // GravimetricDispenseData.


                retVal.GravimetricDispenseData.SetPrimaryPump(tIndexCircuit.PumpNumberOnBoard - 1);                                  // Device data.

                // The high-speed and low-speed phases get identical minimum-increase weights and
                // timeouts.
                retVal.GravimetricDispenseData.HighSpeedIncreaseMinWeight = AECDefault.ConvertGramsToSAETDeviceWeight(_IncreaseMinML * pSW);            // MinWeigth.
                retVal.GravimetricDispenseData.HighSpeedIncreaseTimeOutSec = _IncreaseTimeOutSec;                                                                // TimeOut.

                retVal.GravimetricDispenseData.LowSpeedIncreaseMinWeight = AECDefault.ConvertGramsToSAETDeviceWeight(_IncreaseMinML * pSW);           // MinWeigth.
                retVal.GravimetricDispenseData.LowSpeedIncreaseTimeOutSec = _IncreaseTimeOutSec;                                                                // TimeOut.

                // Every weight field gets the same target, and both speed fields below get the
                // same speed, so none of these values differ between phases.
                retVal.GravimetricDispenseData.StartDropsWeight = tDevWeight;                                                                                     // Quantity.
                retVal.GravimetricDispenseData.StartRampWeight = tDevWeight;                                                                                     // Quantity.
                retVal.GravimetricDispenseData.StartSpeed = tPumpSpeed;   
                                                                                  // Speed.
                retVal.GravimetricDispenseData.StopRampSpeed = tPumpSpeed;                                                                      // Speed.
                retVal.GravimetricDispenseData.StopRampWeight = tDevWeight;                                                                                   // Quantity.
                retVal.GravimetricDispenseData.TotalWeight = tDevWeight;                                                                                        // Quantity.
                retVal.GravimetricDispenseData.ToleratedWeigh = tDevWeight;                                                                                        // Quantity.



                // SuckBackData.


                AECCalibrationData tC = (AECCalibrationData)_Parent.Parent.Parent;

                // The suck-back speed uses the calibration entry's own percentage, while the wait
                // time comes from the threshold.
                retVal.SuckBackData.SuckBackSpeed = (int)Math.Round((tC.SuckBackSpeedPerc * AECDefault.MaxSpeed) / 100.0, 0);          // Speed.
                retVal.SuckBackData.SuckBackSteps = tC.SuckBackSteps;                                                                   // Steps.
                retVal.SuckBackData.SuckBackWaitingTime = _Parent.SuckBackWaitingTimeMSec;                                              // Millisec.



                // Indici della scheda e la pompa in scheda


                retVal.GravimetricDispenseData.BoardIndex = tIndexCircuit.BoardIndex;
                // Both parts of the request address the same board.
                retVal.SuckBackData.BoardIndex = tIndexCircuit.BoardIndex;


                return retVal;
            }
            catch (Exception err)
            {
                throw err;
            }
        }
    }




    /// <summary>
    /// Drop-based settings of one calibration entry. Minimum and maximum amounts are kept both as
    /// steps and as drops, and the steady-weight margin both as mL and as drops. The settings-type
    /// enums choose which side is the source, and ArrangeDataBySettingsType recomputes the other
    /// side from it.
    /// </summary>
    [Serializable]                                      
    public class PCPGravimentricCalibrationData
    {
        public PCPGravimentricCalibrationData()
        {
        }

        public PCPGravimentricCalibrationData(AECCalibrationData pParent)
        {
            _Parent = pParent;
        }





        /// <summary>
        /// Binary serialization skips this field, and XmlIgnore keeps the property out of XML.
        /// After loading, Parent must be reassigned before any conversion can use real per-drop
        /// figures.
        /// </summary>
        [NonSerialized()]
        private AECCalibrationData _Parent;


        [System.Xml.Serialization.XmlIgnore()]
        public AECCalibrationData Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }






         private E_PCPDropStepsSettingsType _MinMaxQuantitiesSettingsType;
         private E_PCPDropMlSettingsType _WaitForSteadyWeightSettingsType;
         private double _SpeedPerc;
         private E_PCPGravimetricLowSpeedSelectionMode _LowSpeedSelectionMode;

         private uint _DropStepsMin = 5;
         private uint _DropStepsMax = 30;
         private double _DropsMin = 0.5;
         private double _DropsMax = 3.0;
         private uint _TimeOffMin = 500;
         private uint _TimeOffMax = 2000;
         private double _WaitForSteadyWeightSecurityMl = 0.2;
         private double _WaitForSteadyWeightSecurityDrops = 2.0;
         private double _MinMaxSelectorFactor = 2.0;
         private double _LowSpeedThresholdSelectorFactor = 0.5;



        public E_PCPDropStepsSettingsType MinMaxQuantitiesSettingsType
        {
            get { return _MinMaxQuantitiesSettingsType; }
            set { _MinMaxQuantitiesSettingsType = value; }
        }

        public E_PCPDropMlSettingsType WaitForSteadyWeightSettingsType
        {
            get { return _WaitForSteadyWeightSettingsType; }
            set { _WaitForSteadyWeightSettingsType = value; }
        }

        public double SpeedPerc
        {
            get { return _SpeedPerc; }
            set { _SpeedPerc = value; }
        }

        public uint DropStepsMin
        {
            get { return _DropStepsMin; }
            set { _DropStepsMin = value; }
        }

        public uint DropStepsMax
        {
            get { return _DropStepsMax; }
            set { _DropStepsMax = value; }
        }

        public double DropsMin
        {
            get { return _DropsMin; }
            set { _DropsMin = value; }
        }

        public double DropsMax
        {
            get { return _DropsMax; }
            set { _DropsMax = value; }
        }

        public uint TimeOffMin
        {
            get { return _TimeOffMin; }
            set { _TimeOffMin = value; }
        }

        public uint TimeOffMax
        {
            get { return _TimeOffMax; }
            set { _TimeOffMax = value; }
        }

        public double WaitForSteadyWeightSecurityMl
        {
            get { return _WaitForSteadyWeightSecurityMl; }
            set { _WaitForSteadyWeightSecurityMl = value; }
        }

        public double WaitForSteadyWeightSecurityDrops
        {
            get { return _WaitForSteadyWeightSecurityDrops; }
            set { _WaitForSteadyWeightSecurityDrops = value; }
        }

        public double MinMaxSelectorFactor
        {
            get { return _MinMaxSelectorFactor; }
            set { _MinMaxSelectorFactor = value; }
        }

        public double LowSpeedThresholdSelectorFactor
        {
            get { return _LowSpeedThresholdSelectorFactor; }
            set { _LowSpeedThresholdSelectorFactor = value; }
        }

        public E_PCPGravimetricLowSpeedSelectionMode LowSpeedSelectionMode
        {
            get { return _LowSpeedSelectionMode; }
            set { _LowSpeedSelectionMode = value; }
        }











        /// <summary>
        /// Corrects out-of-range values in place. Each minimum is fixed before its maximum is
        /// compared, so the maximum is never left below the minimum. For example, DropStepsMin 0
        /// and DropStepsMax 3 become 5 and 5.
        /// </summary>
        public void ValidateData()
        {
            try
            {
                if (_SpeedPerc < 0.0)
                {
                    _SpeedPerc = 0.0;
                }

                if (_DropStepsMin <= 0)
                {
                    _DropStepsMin = 5;
                }
                if (_DropStepsMax < _DropStepsMin)
                {
                    _DropStepsMax = _DropStepsMin;
                }

                if (_DropsMin <= 0)
                {
                    _DropsMin = 0.5;
                }
                if (_DropsMax < _DropsMin)
                {
                    _DropsMax = _DropsMin;
                }



















                if (_TimeOffMin < 0)
                {
                    _TimeOffMin = 500;
                }
                if (_TimeOffMax < _TimeOffMin)
                {
                    _TimeOffMax = _TimeOffMin;
                }





                if (_WaitForSteadyWeightSecurityMl < 0.0)
                {
                    _WaitForSteadyWeightSecurityMl = 0.0;
                }

                if (_WaitForSteadyWeightSecurityDrops < 0.0)
                {
                    _WaitForSteadyWeightSecurityDrops = 0.0;
                }

                // A non-positive selector factor falls back to 1.0.
                if (_MinMaxSelectorFactor <= 0.0)
                {
                    _MinMaxSelectorFactor = 1.0;
                }

                if (_LowSpeedThresholdSelectorFactor <= 0.0)
                {
                    _LowSpeedThresholdSelectorFactor = 0.5;
                }
            }
            catch (Exception err)
            {
                throw err;
            }
        }




        /// <summary>
        /// Recomputes the dependent side of each pair from the side its settings type selects.
        /// Without a parent, nothing changes but the method still returns true. Enum values that
        /// match no case leave both sides as they are.
        /// </summary>
        public bool ArrangeDataBySettingsType()
        {
            bool retVal = false;

            try
            {
                if (_Parent != null)
                {
                    double tOneDropSteps = _Parent.OneDropSteps;
                    // Non-positive per-drop figures from the parent fall back to 10 steps and 0.02
                    // mL per drop, which avoids division by zero below.
                    if (tOneDropSteps <= 0.0)
                    {
                        tOneDropSteps = 10;
                    }

                    double tOneDropMl = _Parent.OneDropMl;
                    if (tOneDropMl <= 0.0)
                    {
                        tOneDropMl = 0.02;
                    }
                    







                    switch (_MinMaxQuantitiesSettingsType)
                    {
                        case E_PCPDropStepsSettingsType.Drop:
                            // Drops to steps: 0.5 and 3.0 drops at 10 steps per drop give 5 and 30
                            // steps.
                            _DropStepsMin = (uint)Math.Round(_DropsMin * tOneDropSteps, 0);
                            _DropStepsMax = (uint)Math.Round(_DropsMax * tOneDropSteps, 0);
                            break;

                        case E_PCPDropStepsSettingsType.Steps:
                            // The uint is promoted to double, so there is no integer truncation: 5
                            // steps at 12 steps per drop gives about 0.4167 drops.
                            _DropsMin = _DropStepsMin / tOneDropSteps;
                            _DropsMax = _DropStepsMax / tOneDropSteps;
                            break;
                    }





                    switch (_WaitForSteadyWeightSettingsType)
                    {
                        case E_PCPDropMlSettingsType.Drop:
                            // Drops to mL: 2.0 drops at 0.02 mL per drop gives 0.04 mL.
                            _WaitForSteadyWeightSecurityMl = _WaitForSteadyWeightSecurityDrops * tOneDropMl;
                            break;

                        case E_PCPDropMlSettingsType.ML:
                            // mL to drops: 0.2 mL at 0.02 mL per drop gives 10 drops.
                            _WaitForSteadyWeightSecurityDrops = _WaitForSteadyWeightSecurityMl / tOneDropMl;
                            break;
                    }
                }


                retVal = true;
            }
            catch
            {
                // Any exception turns into false; fields converted before the failure keep their
                // new values.
                retVal = false;
            }

            return retVal;
        }
    }



    /// <summary>
    /// Carries a drop count and a success flag, which start as 0 and false.
    /// </summary>
    [Serializable]
    public class DropsNumberRequestEventArgs
    {
        public bool Succesful = false;
        public int Drops = 0;
    }
    
    
    
}
