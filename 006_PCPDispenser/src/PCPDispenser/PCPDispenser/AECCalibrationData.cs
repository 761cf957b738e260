/*
 * Holds one dispenser circuit's calibration: suck-back settings, drop size in motor steps and ml,
 * volumetric thresholds, gravimetric data and dispensing tolerances, stored as XML through Load
 * and Save. Load deserializes a temporary instance and copies its fields in with CloneInfoFrom,
 * and ImportFromTintWise fills the same fields from a CAL folder of key=value text files, an
 * optional .mdb table and an INI file; both then call ValidateData, which replaces out-of-range
 * values with defaults. CalibrateDrop, CalibrateGravimetricThr and SingleVolumetricDispensing
 * reach the AECDispenser through _Parent.Parent. Each writes dispense data to the board, starts
 * the move, waits for standby and reads the scale, then stores the results back into this object.
 * Scale tare and weight come from the dispenser's scale driver when it is enabled, and from the
 * base-class request handlers otherwise.
 */
using System;
using System.Collections.Generic;
using VelvoVex;
using ZalbeTro;
using System.Xml.Serialization;
using System.IO;
using System.Threading;
using SelbeBex;
using System.Data.OleDb;
using System.Windows.Forms;
using SelbeBex.Statics;
using System.Globalization;
using System.Data.Odbc;

namespace TelbeLia
{
    /// <summary>
    /// Both the public field _OneDropMl and the public OneDropMl property are visible to
    /// XmlSerializer, so Save writes that value under two element names.
    /// </summary>
    [Serializable]
    public class AECCalibrationData : VolumetricCalibrationData
    {
        /// <summary>
        /// Motor steps pulled back after a dispense. The default is 25, and ValidateData puts 25
        /// back on negative values. ImportFromTintWise overwrites it with ANTIDROPTIMES multiplied
        /// by the drop steps.
        /// </summary>
        private int _SuckBackSteps = 25;
        /// <summary>
        /// Percent of AECDefault.MaxSpeed. It is turned into board speed units as percent times
        /// MaxSpeed over 100 whenever dispense data is written. ValidateData clamps negatives to 0.
        /// </summary>
        private double _SuckBackSpeedPerc;
        /// <summary>
        /// Motor steps that make one drop, 5.0 by default. CalibrateDrop sets it to 400 divided by
        /// the counted drops.
        /// </summary>
        private double _OneDropSteps = 5.0;
        /// <summary>
        /// Millilitres in one drop, 0.02 by default. CalibrateDrop sets it to weight divided by
        /// specific weight divided by drops.
        /// </summary>
        public double _OneDropMl = 0.02;

        /// <summary>
        /// In this file the flag is only stored, copied by CloneInfoFrom and serialized.
        /// </summary>
        private bool _RoundSuckBackAtDrop;

        /// <summary>
        /// Created here so that an instance built by the parameterless constructor during
        /// deserialization already has an object. OnInizialize replaces it with one tied to this
        /// instance.
        /// </summary>
        private PCPGravimentricCalibrationData _GravimetricCalibrationData =
            new PCPGravimentricCalibrationData();

        /// <summary>
        /// Percent of MaxSpeed used for the two drop-counting moves in CalibrateDrop.
        /// </summary>
        private double _DropCalibrationSpeedPerc;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to build the temporary instance that
        /// Load copies from.
        /// </summary>
        public AECCalibrationData()
        {
        }

        /// <summary>
        /// Hands the owning list and the circuit number to the base class. Circuit selects both the
        /// board index and the C&lt;circuit&gt; folder used by the import.
        /// </summary>
        public AECCalibrationData(AECCalibrationDataList pParent, int pCircuit)
            : base(pParent, pCircuit)
        {
        }

        /// <summary>
        /// Replaces the threshold list and the gravimetric data with objects owned by this
        /// instance, and sets both tolerances to the same starting values. Because _Parent is
        /// cleared at the end, Save returns false and the calibration routines fail on
        /// _Parent.Parent until SetParent is called.
        /// </summary>
        protected override void OnInizialize()
        {
            base.OnInizialize();

            _VolumetricThresholds = new AECVolumetricThresholdDataList(this);
            _GravimetricCalibrationData = new PCPGravimentricCalibrationData(this);
            _MaximumTolerance = new DispensingTolerance(0.5, true, 0.02, true, 1.0);
            _AdviseTolerance = new DispensingTolerance(0.5, true, 0.02, true, 1.0);

            _Parent = null;
        }

        /// <summary>
        /// Hides the base property with a typed view of the same field. The getter throws
        /// InvalidCastException if the stored list is not an AECVolumetricThresholdDataList.
        /// </summary>
        public new AECVolumetricThresholdDataList VolumetricThresholds
        {
            get { return ((AECVolumetricThresholdDataList)(_VolumetricThresholds)); }
            set
            {
                _VolumetricThresholds = value;
            }
        }

        public double SuckBackSpeedPerc
        {
            get { return _SuckBackSpeedPerc; }
            set
            {
                _SuckBackSpeedPerc = value;
            }
        }

        public int SuckBackSteps
        {
            get { return _SuckBackSteps; }
            set
            {
                _SuckBackSteps = value;
            }
        }

        /// <summary>
        /// Not serialized because its value lives in the thresholds, which are serialized
        /// themselves.
        /// </summary>
        [XmlIgnore]
        public int GlobalSuckBackWaitingTime
        {
            get
            {
                try
                {
                    // The getter just returns the global threshold's waiting time.
                    return VolumetricThresholds.GlobalThreshold.SuckBackWaitingTimeMSec;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            set
            {
                try
                {
                    // Every threshold is rescaled in proportion to the change of the global value,
                    // in integer arithmetic. Example: old 200, new 300, threshold 101 gives
                    // 101*300/200 = 151 (151.5 truncated). If the old value is 0, each threshold
                    // takes the new value as is. Setting the same value does nothing.
                    int mLastVal = VolumetricThresholds.GlobalThreshold.SuckBackWaitingTimeMSec;
                    if (mLastVal != value)
                    {
                        for (int c1 = 0; c1 < VolumetricThresholds.Count; c1++)
                        {
                            VolumetricThresholds[c1].SuckBackWaitingTimeMSec = mLastVal == 0 ? value :
                                (VolumetricThresholds[c1].SuckBackWaitingTimeMSec * value) / mLastVal;
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        public bool RoundSuckBackAtDrop
        {
            get { return _RoundSuckBackAtDrop; }
            set
            {
                _RoundSuckBackAtDrop = value;
            }
        }

        /// <summary>
        /// Non-positive values are ignored and the old value kept. CloneInfoFrom, the import and
        /// CalibrateDrop write the field directly and bypass this check.
        /// </summary>
        public double OneDropSteps
        {
            get { return _OneDropSteps; }
            set
            {
                if (value > 0) { _OneDropSteps = value; }
            }
        }

        /// <summary>
        /// Same guard as OneDropSteps: zero or negative input leaves the current value.
        /// </summary>
        public double OneDropMl
        {
            get { return _OneDropMl; }
            set
            {
                if (value > 0) { _OneDropMl = value; }
            }
        }

        /// <summary>
        /// The setter does not re-point the object's Parent; CloneInfoFrom does that after loading.
        /// </summary>
        public PCPGravimentricCalibrationData GravimetricCalibrationData
        {
            get { return _GravimetricCalibrationData; }
            set
            {
                _GravimetricCalibrationData = value;
            }
        }

        public double DropCalibrationSpeedPerc
        {
            get { return _DropCalibrationSpeedPerc; }
            set
            {
                _DropCalibrationSpeedPerc = value;
            }
        }

        /// <summary>
        /// Deserializes a whole instance from GetXmlFullFileName and copies it into this one, so
        /// objects holding a reference to this instance see the loaded values. A missing file
        /// counts as success and keeps the current values. A read or parse error is swallowed and
        /// leaves the result false. ValidateData runs in every case.
        /// </summary>
        public override bool Load()
        {
            bool rvRes = false;
            try
            {
                try
                {
                    if (File.Exists(GetXmlFullFileName()))
                    {
                        // The serializer type must match the type written by Save, otherwise
                        // Deserialize fails and Load returns false.
                        XmlSerializer xs = new XmlSerializer(typeof(AECCalibrationData));
                        TextReader rw = new StreamReader(GetXmlFullFileName());
                        AECCalibrationData xr = (AECCalibrationData)xs.Deserialize(rw);
                        rw.Close();
                        // Takes over the deserialized threshold list and gravimetric data and
                        // points their Parent at this instance. After that the temporary object is
                        // dropped.
                        CloneInfoFrom(xr);
                        xr = null;

                        rvRes = true;
                    }
                    else
                    {
                        //creating a new set of datas
                        rvRes = true;
                    }
                }
                catch
                {
                }
                // Also runs when no file existed, so defaults from construction are checked too.
                // An exception here makes Load return false.
                ValidateData();
            }
            catch
            {
                rvRes = false;
            }
            return rvRes;
        }

        /// <summary>
        /// Writes only when a parent with a non-empty CalibrationPath is set, creating the folder
        /// if needed and replacing any existing file. Otherwise it returns false without writing. A
        /// write error also returns false.
        /// </summary>
        public override bool Save()
        {
            bool rvRes = false;
            try
            {
                if (_Parent != null && _Parent.CalibrationPath != "")
                {
                    if (!Directory.Exists(_Parent.CalibrationPath))
                    {
                        Directory.CreateDirectory(_Parent.CalibrationPath);
                    }
                    XmlSerializer xs = new XmlSerializer(typeof(AECCalibrationData));
                    TextWriter wr = new StreamWriter(GetXmlFullFileName());
                    xs.Serialize(wr, this);
                    wr.Close();
                    rvRes = true;
                }
            }
            catch
            {
                rvRes = false;
            }
            return rvRes;
        }

        /// <summary>
        /// Hides the base GetParent with a typed cast of the same _Parent field.
        /// </summary>
        public new AECCalibrationDataList GetParent()
        {
            return ((AECCalibrationDataList)_Parent);
        }

        /// <summary>
        /// Needed after construction or Load, because OnInizialize leaves _Parent null and Save and
        /// the calibration routines depend on it.
        /// </summary>
        public void SetParent(AECCalibrationDataList pParent)
        {
            _Parent = pParent;
        }

        /// <summary>
        /// Copies every calibration field from pSource. The threshold list and gravimetric data
        /// objects are taken over rather than rebuilt, and their Parent is set to this instance, so
        /// pSource should not keep using them. A null pSource throws NullReferenceException, which
        /// is rethrown.
        /// </summary>
        public void CloneInfoFrom(AECCalibrationData pSource)
        {
            try
            {
                _GravimetricVolumetricSecurityPerc = pSource.GravimetricVolumetricSecurityPerc;
                _GravimetricAutoCalibrationThrG = pSource.GravimetricAutoCalibrationThrG;
                _GravimetricAutocalibrationTolerance = pSource.GravimetricAutocalibrationTolerance;
                _VolumetricMinML = pSource.VolumetricMinML;
                _VolumetricThresholds = pSource.VolumetricThresholds;
                _VolumetricThresholds.Parent = this;
                _MaximumTolerance = pSource.MaximumTolerance;
                _AdviseTolerance = pSource.AdviseTolerance;
                _OneDropMl = pSource.OneDropMl;
                _OneDropSteps = pSource._OneDropSteps;
                _SuckBackSpeedPerc = pSource.SuckBackSpeedPerc;
                _SuckBackSteps = pSource.SuckBackSteps;
                _RoundSuckBackAtDrop = pSource.RoundSuckBackAtDrop;
                _GravimetricCalibrationData = pSource._GravimetricCalibrationData;
                _GravimetricCalibrationData.Parent = this;
                _DropCalibrationSpeedPerc = pSource._DropCalibrationSpeedPerc;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Replaces out-of-range values with fixed defaults instead of rejecting them. Example:
        /// SuckBackSteps -3 becomes 25 and OneDropMl 0 becomes 0.02, while SuckBackSteps 0 is kept
        /// and a negative suck-back speed becomes 0. Nested objects validate themselves, and both
        /// tolerances use the same default set.
        /// </summary>
        public override void ValidateData()
        {
            try
            {
                if (_SuckBackSpeedPerc < 0) { _SuckBackSpeedPerc = 0; }
                if (_SuckBackSteps < 0) { _SuckBackSteps = 25; }
                if (_OneDropMl <= 0) { _OneDropMl = 0.02; }
                if (_OneDropSteps <= 0) { _OneDropSteps = 5.0; }

                if (_GravimetricVolumetricSecurityPerc < 0) 
                { _GravimetricVolumetricSecurityPerc = 10; }
                if (_GravimetricAutoCalibrationThrG < 0) { _GravimetricAutoCalibrationThrG = 10; }
                _GravimetricAutocalibrationTolerance.ValidateData();
                if (_VolumetricMinML <= 0) { _VolumetricMinML = 0.078; }

                _VolumetricThresholds.ValidateData();

                _MaximumTolerance.ValidateData(1.0, 0.5, 0.02);
                _AdviseTolerance.ValidateData(1.0, 0.5, 0.02);

                _GravimetricCalibrationData.ValidateData();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Imports calibration only when pTintWiseDataPath is a folder named CAL (any case).
        /// Otherwise it returns false and changes nothing. Example: circuit 3 reads
        /// CAL\C3\Circuit.cal, CAL\C3\Threshold1.CAL and so on, CAL\C3\Cal.mdb and
        /// CAL\..\Settings\NIT_MLArchimede.INI. Any parse or read exception makes the result false,
        /// possibly after the thresholds have already been cleared.
        /// </summary>
        public bool ImportFromTintWise(string pTintWiseDataPath)
        {
            bool rvRes = false;
            try
            {
                // A cloned number format with '.' as decimal separator, together with replacing
                // ',' by '.', lets both "0,05" and "0.05" parse whatever the current culture.
                NumberFormatInfo mNfi = (NumberFormatInfo)
                    CultureInfo.CurrentCulture.NumberFormat.Clone();
                mNfi.NumberDecimalSeparator = ".";

                string mCalCircuitFilePath = Path.Combine(pTintWiseDataPath, "C" + _Circuit.ToString(), "Circuit.cal");

                DirectoryInfo mInfo = new DirectoryInfo(pTintWiseDataPath);

                if (mInfo.Name.Equals("CAL", StringComparison.OrdinalIgnoreCase))
                {
                    // If Circuit.cal is missing, the existing thresholds are kept, but the INI
                    // values are still read and the import returns true.
                    if (File.Exists(mCalCircuitFilePath))
                    {
                        // Existing thresholds are removed before parsing, so the list afterwards
                        // holds only what was imported.
                        VolumetricThresholds.Clear();
                        StreamReader mCF = new StreamReader(mCalCircuitFilePath);
                        double mAntiDropTimes = 0;
                        int mNThrs = 0;
                        while (!mCF.EndOfStream)
                        {
                            string mLine = mCF.ReadLine();
                            // Lines without '=' are skipped. A line is split at its first '=', the
                            // key is trimmed and upper-cased, and empty keys or values and unknown
                            // keys are ignored.
                            int mPos = mLine.IndexOf('=');
                            if (mPos >= 0)
                            {
                                string mKey = mLine.Substring(0, mPos).Trim().ToUpper();
                                string mVal = mLine.Substring(mPos + 1, mLine.Length - (mPos + 1)).Trim();
                                if (mKey != "" && mVal != "")
                                {
                                    switch (mKey)
                                    {
                                        case "DROPML":
                                            _OneDropMl = Double.Parse(mVal.Replace(",", "."), mNfi);
                                            break;
                                        case "ANTIDROPTIMES":
                                            mAntiDropTimes = Double.Parse(mVal.Replace(",", "."), mNfi);
                                            break;
                                        case "DROPSTEPS":
                                            _OneDropSteps = Double.Parse(mVal.Replace(",", "."), mNfi);
                                            break;
                                        case "MINML":
                                            _VolumetricMinML = Double.Parse(mVal.Replace(",", "."), mNfi);
                                            break;
                                        case "NTHRESHOLDS":
                                            mNThrs = int.Parse(mVal.Replace(",", "."), mNfi);
                                            break;
                                    }
                                }
                            }
                        }
                        mCF.Close();

                        // Applied after the whole file is read, so DROPSTEPS may appear before or
                        // after ANTIDROPTIMES. Example: 2.5 × 5.0 = 12.5, truncated to 12
                        // suck-back steps. A zero or missing ANTIDROPTIMES keeps the current
                        // SuckBackSteps.
                        if (mAntiDropTimes > 0)
                        {
                            _SuckBackSteps = (int)(mAntiDropTimes * _OneDropSteps);
                        }

                        // Threshold files are numbered from 1 to NTHRESHOLDS. A missing file is
                        // skipped, so the list can end up shorter than the declared count.
                        for (int c1 = 0; c1 < mNThrs; c1++)
                        {
                            string mThrFile = Path.Combine(pTintWiseDataPath, "C" + _Circuit.ToString(),
                                "Threshold" + (c1 + 1).ToString() + ".CAL");
                            if (File.Exists(mThrFile))
                            {
                                AECVolumetricThresholdData m1Thr = new AECVolumetricThresholdData();
                                mCF = new StreamReader(mThrFile);
                                // Stays -1 when the file has no EKIND key. Only kinds 1 and 2 load
                                // calibration points from the database.
                                int mEKind = -1;
                                while (!mCF.EndOfStream)
                                {
                                    string mLine = mCF.ReadLine();
                                    int mPos = mLine.IndexOf('=');
                                    if (mPos >= 0)
                                    {
                                        string mKey = mLine.Substring(0, mPos).Trim().ToUpper();
                                        string mVal = mLine.Substring(mPos + 1, mLine.Length - (mPos + 1)).Trim();
                                        if (mKey != "" && mVal != "")
                                        {
                                            switch (mKey)
                                            {
                                                case "ANTIDROPWAITTIME":
                                                    m1Thr.SuckBackWaitingTimeMSec = Int32.Parse(mVal.Replace(",", "."), mNfi);
                                                    break;
                                                case "EKIND":
                                                    mEKind = Int32.Parse(mVal.Replace(",", "."), mNfi);
                                                    break;
                                                case "FACTOR":
                                                    m1Thr.Factor = Double.Parse(mVal.Replace(",", "."), mNfi);
                                                    break;
                                                case "ML":
                                                    m1Thr.ML = Double.Parse(mVal.Replace(",", "."), mNfi);
                                                    break;
                                                case "SPEED":
                                                    m1Thr.SpeedPerc = Double.Parse(mVal.Replace(",", "."), mNfi);
                                                    break;
                                                case "TOLLPERC":
                                                    m1Thr.TolerancePerc = Double.Parse(mVal.Replace(",", "."), mNfi);
                                                    break;
                                            }
                                        }
                                    }
                                }
                                mCF.Close();

                                // A missing or non-positive FACTOR becomes 1.
                                if (m1Thr.Factor <= 0)
                                {
                                    m1Thr.Factor = 1;
                                }

                                switch (mEKind)
                                {
                                    case 1:
                                    case 2:
                                        string mDBPath = Path.Combine(pTintWiseDataPath, "C" + _Circuit.ToString(), "Cal.mdb");
                                        if (File.Exists(mDBPath))
                                        {
                                            OleDbConnection mConnection = new OleDbConnection();
                                            mConnection.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;" +
                                                "Data Source=" + mDBPath + ";Jet OLEDB:Database Password=DB_PASSWORD_PLACEHOLDER";
                                            mConnection.Open();

                                            OleDbCommand mCom = new OleDbCommand();
                                            mCom.Connection = mConnection;
                                            // The query window Speed > mSpeed-1 and Speed <
                                            // mSpeed+1 picks rows whose stored speed equals mSpeed
                                            // when speeds are whole numbers. Rows come back
                                            // ordered by volume.
                                            int mSpeed = (int)((m1Thr.SpeedPerc * AECDefault.MaxSpeed) / 100);
                                            mCom.CommandText =
                                                "Select * from Volumetric where Speed > ? and Speed < ? order by Volume";
                                            mCom.Parameters.AddWithValue("@MinSpeed", mSpeed - 1);
                                            mCom.Parameters.AddWithValue("@MaxSpeed", mSpeed + 1);
                                            // CloseConnection makes closing the reader also close
                                            // the connection.
                                            OleDbDataReader dqRes = mCom.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                                            while (dqRes.Read())
                                            {
                                                // Columns are read by position, column 1 as drop
                                                // count and column 2 as ml. A row whose drop count
                                                // cannot be read keeps -1 and is skipped.
                                                int mDrops = -1;
                                                float mML = 1;
                                                try
                                                {
                                                    mDrops = dqRes.GetInt32(1);
                                                }
                                                catch { }
                                                try
                                                {
                                                    mML = dqRes.GetFloat(2);
                                                }
                                                catch { }
                                                if (mDrops > 0 && mML >= 0)
                                                {
                                                    m1Thr.Points.Add(new VolumetricCalibrationPoint(mML, mDrops));
                                                }
                                            }
                                            dqRes.Close();
                                        }
                                        break;
                                }
                                // HasPoints reflects whether any database row was accepted for
                                // this threshold.
                                m1Thr.HasPoints = m1Thr.Points.Count > 0;
                                if (c1 == 0)
                                {
                                    // Set by loop index: only the threshold read from
                                    // Threshold1.CAL gets this flag, and none gets it if that file
                                    // is missing.
                                    m1Thr.RoundCalibrationAtDrop = true;
                                }
                                _VolumetricThresholds.Add(m1Thr);
                            }
                        }
                    }

                    //Primaming data
                    try
                    {
                        // The INI sits in a Settings folder beside the CAL folder. Its values are
                        // applied only when GravimetricDose is present and not "0". Each key is
                        // optional, and a parse error stops the remaining keys without failing the
                        // import.
                        string mSettingsFile =
                            (new FileInfo(Path.Combine(pTintWiseDataPath, "..", "Settings", "NIT_MLArchimede.INI"))).FullName;
                        if (File.Exists(mSettingsFile))
                        {
                            string mVal = "";
                            mVal = INIFile.ReadINIValue(mSettingsFile, "Parameters", "GravimetricDose", "").Trim();
                            if (mVal != "" && mVal != "0")
                            {
                                mVal = INIFile.ReadINIValue(mSettingsFile, "Parameters", "GravDoseTollAbs", "").Trim().Replace(',', '.');
                                if (mVal != "") { MaximumTolerance.Absolute = Double.Parse(mVal, mNfi); }
                                mVal = INIFile.ReadINIValue(mSettingsFile, "Parameters", "GravDoseTollPerc", "").Trim().Replace(',', '.');
                                if (mVal != "") { MaximumTolerance.Percent = Double.Parse(mVal, mNfi); }
                                mVal = INIFile.ReadINIValue(mSettingsFile, "Parameters", "GravDoseThreshold", "").Trim().Replace(',', '.');
                                if (mVal != "") { GravimetricAutoCalibrationThrG = Double.Parse(mVal, mNfi); }
                                mVal = INIFile.ReadINIValue(mSettingsFile, "Parameters", "GravDoseMaxCalDevPerc", "").Trim().Replace(',', '.');
                                if (mVal != "") { GravimetricAutocalibrationTolerance.Percent = Double.Parse(mVal, mNfi); }
                                mVal = INIFile.ReadINIValue(mSettingsFile, "Parameters", "GravDoseMaxCalDevAbs", "").Trim().Replace(',', '.');
                                if (mVal != "") { GravimetricAutocalibrationTolerance.Absolute = Double.Parse(mVal, mNfi); }
                                mVal = INIFile.ReadINIValue(mSettingsFile, "Parameters", "GravDoseSecurity", "").Trim().Replace(',', '.');
                                if (mVal != "") { GravimetricVolumetricSecurityPerc = Double.Parse(mVal, mNfi); }                            
                            }
                        }
                    }
                    catch { }

                    // Imported values that are out of range, such as DROPML 0, are replaced by
                    // defaults before success is reported.
                    ValidateData();
                    rvRes = true;
                }
            }
            catch
            {
                rvRes = false;
            }
            return rvRes;
        }
        /// <summary>
        /// Runs three moves. First it runs a SuckBackSteps-step forward move at drop speed with no
        /// suck-back. After a tare it runs 400 steps, weighs the result, asks the
        /// DropsNumberRequest handler how many drops fell and derives the drop size. Last it runs a
        /// 1000-step move at 10% speed with the configured suck-back. A negative pSW becomes 1. The
        /// return value is fixed by the drop computation, not by the last move.
        /// </summary>
        public override bool CalibrateDrop(double pSW)
        {
            bool rvRes = false;
            try
            {
                if(pSW < 0) { pSW = 1; }
                bool mIsOk = false;
                AECDispenser mDrv = (AECDispenser)(_Parent.Parent);
                // A dispenser that is not ready makes the call return false without moving.
                if (mDrv.IsReadyToDispense(true))
                {
                    // Cleared so that only an abort raised during this calibration stops the later
                    // steps.
                    mDrv._AbortSent = false;
                    // The board index for the commands is derived from the circuit number.
                    AECBoardIndexCircuits m1Circ = new AECBoardIndexCircuits((int)Circuit);

                    AECStartDispensingCommands mSDC = 
                        new AECStartDispensingCommands(mDrv, m1Circ.BoardIndex);

                    AECWriteVolumetricDispenseDataArgs mVolDD = 
                        new AECWriteVolumetricDispenseDataArgs(m1Circ.BoardIndex);
                    mVolDD.NumberOfComponents = 1;
                    mVolDD.SuckBackSpeed[0] = (int)((SuckBackSpeedPerc * AECDefault.MaxSpeed) / 100);
                    mVolDD.CompControlWord[0].Speed =
                        (int)(((double)_DropCalibrationSpeedPerc * AECDefault.MaxSpeed) / 100);
                    mVolDD.CompControlWord[0].Circuit = (int)Circuit;
                    mVolDD.CompControlWord[0].Direction = E_AECMotorDirection.Forward;
                    mVolDD.BoardIndex = mVolDD.CompControlWord[0].BoardIndex;

                    mVolDD.Steps[0] = SuckBackSteps;
                    mVolDD.SuckBackSteps[0] = 0;
                    mVolDD.SuckBackWaitingTime[0] = 0;

                    AECCmdResult mRes = mDrv.BoardCmdDrv.WriteVolumetricDispenseData(mVolDD);
                    if (mRes.eResult == E_MessageResult.CommandExecuted)
                    {
                        mRes = mSDC.StartDispense();
                        if (mRes.eResult == E_MessageResult.CommandExecuted)
                        {
                            if (!mDrv._AbortSent)
                            {
                                Thread.Sleep(200);
                                // mIsOk turns true when WaitForStandBy returns false. In that case
                                // the motor is aborted and every later step is skipped.
                                mIsOk = !mDrv.WaitForStandBy();
                                if (mIsOk)
                                {
                                    try
                                    {
                                        mDrv.Abort();
                                    }
                                    catch { }
                                }
                            }
                        }
                        // Called once the dispense data was written, whether or not the start
                        // succeeded.
                        mSDC.EndOfDispense();
                        // The drop count goes ahead only if the first move reached standby and no
                        // abort was flagged.
                        if (!mIsOk && !mDrv._AbortSent)
                        {
                            OnDropsCalbrationStart();

                            SteadyWeightRequestEventArgs mArgs = new SteadyWeightRequestEventArgs();
                            OnTareScaleRequest(mArgs, mDrv);
                            // If the tare fails, no drops are dispensed and the call returns
                            // false.
                            if (mArgs.eventResult.Succesful)
                            {
                                // The drop count is taken over exactly 400 steps, and OneDropSteps
                                // is computed from that figure.
                                mVolDD.Steps[0] = 400;
                                mVolDD.SuckBackSteps[0] = 0;
                                mVolDD.SuckBackWaitingTime[0] = 0;

                                mRes = mDrv.BoardCmdDrv.WriteVolumetricDispenseData(mVolDD);
                                if (mRes.eResult == E_MessageResult.CommandExecuted)
                                {
                                    mRes = mSDC.StartDispense();
                                    if (mRes.eResult == E_MessageResult.CommandExecuted)
                                    {
                                        if (!mDrv._AbortSent)
                                        {
                                            Thread.Sleep(200);
                                            mIsOk = !mDrv.WaitForStandBy();
                                            if (mIsOk)
                                            {
                                                try
                                                {
                                                    mDrv.Abort();
                                                }
                                                catch { }
                                            }
                                        }
                                    }
                                    mSDC.EndOfDispense();

                                    if (!mIsOk && !mDrv._AbortSent)
                                    {
                                        SteadyWeightRequestEventArgs mWArgs = new SteadyWeightRequestEventArgs();
                                        OnSteadyWeightRequest(mWArgs, mDrv);
                                        // A failed or non-positive steady weight leaves the
                                        // calibration unchanged and returns false.
                                        if (mWArgs.eventResult.Succesful && mWArgs.eventResult.Weight > 0)
                                        {
                                            DropsNumberRequestEventArgs mDArgs = new DropsNumberRequestEventArgs();
                                            OnDropsNumberRequest(mDArgs);
                                            // The request repeats until the handler supplies a
                                            // positive drop count or sets Succesful to false.
                                            while (mDArgs.Drops <= 0 && mDArgs.Succesful)
                                            {
                                                OnDropsNumberRequest(mDArgs);
                                            }
                                            if (mDArgs.Succesful)
                                            {
                                                // Example: 0.6 g, pSW 1.2, 20 drops gives OneDropMl
                                                // = 0.6/1.2/20 = 0.025 ml and OneDropSteps = 400/20
                                                // = 20. The maximum physical tolerance becomes half
                                                // a drop in grams: 0.0125 × 1.2 = 0.015.
                                                _OneDropMl = mWArgs.eventResult.Weight / pSW / mDArgs.Drops;
                                                _OneDropSteps = 400.0 / mDArgs.Drops;
                                                _MaximumTolerance.Physical = (_OneDropMl / 2.0) * pSW;
                                                // The advise tolerance is raised so it is never
                                                // below the new maximum physical tolerance.
                                                if (_AdviseTolerance.Physical < _MaximumTolerance.Physical)
                                                {
                                                    _AdviseTolerance.Physical = _MaximumTolerance.Physical;
                                                }
                                                rvRes = _OneDropMl > 0 && _OneDropSteps > 0;

                                                // VolumetricThresholds[0] must exist. With an empty
                                                // list the exception makes the call return false,
                                                // even though the drop values above were already
                                                // stored.
                                                mVolDD.Steps[0] = 1000;
                                                mVolDD.CompControlWord[0].Speed = (10 * AECDefault.MaxSpeed) / 100;
                                                mVolDD.SuckBackSteps[0] = SuckBackSteps;
                                                mVolDD.SuckBackWaitingTime[0] = VolumetricThresholds[0].SuckBackWaitingTimeMSec;
                                                mVolDD.SuckBackSpeed[0] = (int)SuckBackSpeedPerc * AECDefault.MaxSpeed / 100;
                                                
                                                mRes = mDrv.BoardCmdDrv.WriteVolumetricDispenseData(mVolDD);
                                                if (mRes.eResult == E_MessageResult.CommandExecuted)
                                                {
                                                    Thread.Sleep(200);                                                  
                                                    mRes = mSDC.StartDispense();
                                                    if (mRes.eResult == E_MessageResult.CommandExecuted)
                                                    {
                                                        if (!mDrv._AbortSent)
                                                        {
                                                            mIsOk = !mDrv.WaitForStandBy();
                                                            if (mIsOk)
                                                            {
                                                                try
                                                                {
                                                                    mDrv.Abort();
                                                                }
                                                                catch { }
                                                            }
                                                        }
                                                    }
                                                    mSDC.EndOfDispense();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else { rvRes = false; }
                        }
                    }
                }
                else
                {
                    rvRes = false;
                }
            }
            catch
            {
                rvRes = false;
            }
            return rvRes;
        }

        /// <summary>
        /// A bad index or a threshold of another type is caught and returns false.
        /// </summary>
        public bool CalibrateGravimetricThr(int pIndex, double pSW)
        {
            bool rvRes = false;
            try
            {
                rvRes = CalibrateGravimetricThr(
                    (AECVolumetricThresholdData)VolumetricThresholds[pIndex], pSW);
            }
            catch
            {
                rvRes = false;
            }
            return rvRes;
        }

        /// <summary>
        /// Tares the scale and sends the threshold's gravimetric dispense data and suck-back data
        /// for pSW. It then starts a GravimetricAutocalibration dispense and reads the board's
        /// gravimetric report. From the report it stores the threshold's Tail: reported grams minus
        /// CalQuantityML × pSW. Here mIsOk being true means a step failed. Only a successful report
        /// sets the result to true.
        /// </summary>
        public bool CalibrateGravimetricThr(AECVolumetricThresholdData pThr, double pSW)
        {
            bool rvRes = false;
            try
            {
                bool mIsOk = false;
                AECDispenser mDrv = (AECDispenser)(_Parent.Parent);
                if (mDrv.IsReadyToDispense(true))
                {
                    AECCmdResult mResWGDD = null;
                    PCPGetGravimetricCalibrationResult mP =
                        pThr.GravimetricCalibrationData.
                        GetDataForCalibration(pSW);

                    // Without a started scale and a successful tare nothing is sent and the call
                    // returns false.
                    if (mDrv.CheckForStartScale())
                    {
                        E_TareResult mRet = E_TareResult.Succesful;
                        mRet = mDrv.ScaleDrv.Tare();
                        if (mRet == E_TareResult.Succesful)
                        {
                            mResWGDD = mDrv.BoardCmdDrv.WriteGravimetricDispenseData(
                                mP.GravimetricDispenseData);
                            if (mResWGDD.eResult == E_MessageResult.CommandExecuted)
                            {
                                mResWGDD = mDrv.BoardCmdDrv.WriteGravimetricSuckBackData(mP.SuckBackData);
                            }
                            else
                            {
                                // When writing the dispense data fails, the failure flag is set
                                // and no dispense is started.
                                mIsOk = true;
                            }
                            if (!mIsOk)
                            {
                                AECStartDispensingCommands mSDC =
                                    new AECStartDispensingCommands(mDrv, mP.GravimetricDispenseData.BoardIndex,
                                    E_DispensingType.GravimetricAutocalibration);

                                // A failed suck-back write also counts as failure, and the
                                // dispense is not started.
                                mIsOk = mResWGDD.eResult != E_MessageResult.CommandExecuted;
                                mDrv._AbortSent = false;
                                if (!mIsOk)
                                {
                                    mResWGDD = mSDC.StartDispense();
                                    mIsOk = mResWGDD.eResult != E_MessageResult.CommandExecuted;
                                    // Waits up to about 200 ms for the board to leave StandBy,
                                    // which shows the move has begun. A failed status refresh ends
                                    // the wait at once.
                                    DateTime mSurgicalFoodTimeOut = DateTime.Now;
                                    bool mStillWorking = true;
                                    while ( mStillWorking )
                                    {
                                        if (mDrv.RefreshStatus())
                                        {
                                            if (mDrv.Status.StatusEnum != E_AECStatus.StandBy)
                                            {
                                                mStillWorking = false;
                                            }
                                            else
                                            {
                                                if ((DateTime.Now - mSurgicalFoodTimeOut).TotalMilliseconds > 200)
                                                {
                                                    mStillWorking = false;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            mStillWorking = false;
                                        }
                                    }

                                    if (!mIsOk)
                                    {
                                        // A false WaitForStandBy marks the run as failed.
                                        mIsOk = !mDrv.WaitForStandBy();

                                        //MCPlus Fix --> freeze if abort is called before the motor receives the command
                                        if (mDrv._AbortSent)
                                        {
                                            // Treated as failure, and after the suck-back waiting
                                            // time the code goes on to read a steady weight
                                            // instead of the report.
                                            mIsOk = true;
                                            Thread.Sleep(mP.SuckBackData.SuckBackWaitingTime);
                                        }
                                        // GetSteadyWeight is still called when no report was used,
                                        // but its reading is not stored.
                                        bool mGetSteadyWeight = true;
                                        PCPGetGravimetricReportResult mReport = null;
                                        if (!mIsOk)
                                        {
                                            mReport = mDrv.BoardCmdDrv.GetGravimetricReport(
                                                mP.GravimetricDispenseData.BoardIndex);
                                            if (mReport.eResult == E_MessageResult.CommandExecuted)
                                            {
                                                mGetSteadyWeight = false;
                                                // Example: report converts to 2.134 g, CalQuantityML
                                                // 2.0, pSW 1.05 gives Tail 2.134 - 2.1 = 0.034. A
                                                // negative difference is raised to the smallest
                                                // scale unit, 0.01 for 2 digits. The result is
                                                // rounded to 5 decimals.
                                                double mWeight = 
                                                    AECDefault.ConvertSAETDeviceWeightToGrams(mReport.WeightTotal) -
                                                   pThr.GravimetricCalibrationData.CalQuantityML * pSW;
                                                mWeight = Math.Round(Math.Max(mWeight,
                                                    Math.Pow(10, -mDrv.ScaleDrv.ScaleDigits)), 5);
                                                pThr.GravimetricCalibrationData.Tail = mWeight;
                                                
                                                rvRes = true;
                                            }
                                        }
                                        if (mGetSteadyWeight)
                                        {
                                            mDrv.ScaleDrv.GetSteadyWeight();
                                        }
                                    }
                                    // Called after every start attempt, whether it succeeded or
                                    // not.
                                    mSDC.EndOfDispense();
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                rvRes = false;
            }
            return rvRes;
        }


        /// <summary>
        /// Each round dispenses pData.Steps several times, weighs the total and averages it per
        /// dispense, then checks the result against a tolerance window around ExpML. If the result
        /// is outside the window and pAllowMoreTime is set, the steps are scaled from the best
        /// round so far and the round repeats, up to four rounds. The result is true when the last
        /// round produced a usable weight. A failed tare or steady-weight read returns false at
        /// once.
        /// </summary>
        public override bool SingleVolumetricDispensing(SingleVolumetricDispensingArgs pData, bool pAllowMoreTime)
        {
            bool rvRes = false;
            try
            {
                AECDispenser mDrv = (AECDispenser)(_Parent.Parent);
                AECVolumetricThresholdData mThr =
                    (AECVolumetricThresholdData)pData.ThrData;
                SteadyWeightRequestEventArgs mArgs;
                AECStartDispensingCommands mSDC;

                // OriginalSteps keeps the input so callers can compare it with the final Steps
                // through RecalculatedSteps.
                int mOldSteps = pData.Steps;
                pData.OriginalSteps = mOldSteps;

                int mCounts = 0;
                bool mCalibrate = true;
                List<double> mCorrections = new List<double>();
                List<int> mStepsArray = new List<int>();
                int mDispNumber = 1;
                bool mStopped = false;

                // Small targets are dispensed several times per round so the scale sees a larger
                // total. Example: ExpML 0.25 gives 3 dispenses, 0.05 gives 4, 1.0 gives 2 and 1.5
                // gives 1.
                if (pData.ExpML < 0.100)
                {
                    mDispNumber = 4;
                }
                else if (pData.ExpML <= 0.300)
                {
                    mDispNumber = 3;
                }
                else if (pData.ExpML <= 1.000)
                {
                    mDispNumber = 2;
                }
                else
                {
                    mDispNumber = 1;
                }

                // A non-positive specific weight becomes 1, so ml and g are then equal.
                if (pData.SW <= 0) { pData.SW = 1; }

                AECCmdResult mRes = null;
                int mSpeed = (int)mThr.SpeedPerc * AECDefault.MaxSpeed / 100;
                // The half-width of the window is TolerancePerc of ExpML, raised to at least the
                // maximum physical tolerance. Example: 0.5 ml at 5% gives 0.025. With a physical
                // tolerance of 0.03 the window is 0.47 to 0.53 ml, and the gram limits are these
                // times SW.
                double mDelta = pData.ExpML * ((pData.ThrData).TolerancePerc / 100);

                if (mDelta < _MaximumTolerance.Physical)
                {
                    mDelta = _MaximumTolerance.Physical;
                }

                CalibrationStartEventArgs mCSEA = new CalibrationStartEventArgs();
                mCSEA.CalibrationType = E_DispensingType.Volumetric;
                mCSEA.MinML = pData.ExpML - mDelta;
                mCSEA.MaxML = pData.ExpML + mDelta;
                mCSEA.MinG = mCSEA.MinML * pData.SW;
                mCSEA.MaxG = mCSEA.MaxML * pData.SW;

                AECWriteVolumetricDispenseDataArgs mVolDD = new AECWriteVolumetricDispenseDataArgs();
                mVolDD.NumberOfComponents = 1;
                mVolDD.Steps[0] = pData.Steps;
                mVolDD.SuckBackSpeed[0] = (int)SuckBackSpeedPerc * AECDefault.MaxSpeed / 100;
                mVolDD.SuckBackSteps[0] = SuckBackSteps;
                mVolDD.SuckBackWaitingTime[0] = mThr.SuckBackWaitingTimeMSec;

                mVolDD.CompControlWord[0].Speed = mSpeed;
                mVolDD.CompControlWord[0].Circuit = (int)Circuit;
                mVolDD.CompControlWord[0].Direction = E_AECMotorDirection.Forward;
                mVolDD.BoardIndex = mVolDD.CompControlWord[0].BoardIndex;

                mSDC = new AECStartDispensingCommands(mDrv, mVolDD.BoardIndex);

                // If an abort is already flagged, no round runs and false is returned.
                mCalibrate = !mDrv._AbortSent;
                while (mCalibrate)
                {
                    rvRes = false;
                    mCounts++;
                    // Checked with the largest total a round can dispense. A false result ends the
                    // loop with rvRes false.
                    if (ControlPail(mCSEA.MaxML * mDispNumber))
                    {
                        mArgs = new SteadyWeightRequestEventArgs();
                        OnTareScaleRequest(mArgs, mDrv);
                        if (mArgs.eventResult.Succesful)
                        {
                            OnCalibrationStart(mCSEA);                        
                            // Every dispense in the round uses the same step count. The loop stops
                            // early once a motor wait fails.
                            for (int c1 = 0; c1 < mDispNumber && !mStopped; c1++)
                            {
                                mVolDD.Steps[0] = pData.Steps;
                                mRes = mDrv.BoardCmdDrv.WriteVolumetricDispenseData(mVolDD);
                                if (mRes.eResult == E_MessageResult.CommandExecuted)
                                {
                                    mRes = mSDC.StartDispense();
                                    if (mRes.eResult == E_MessageResult.CommandExecuted)
                                    {
                                        if (!mDrv._AbortSent)
                                        {
                                            Thread.Sleep(200);
                                            mStopped = !mDrv.WaitForStandBy();
                                            if (mStopped)
                                            {
                                                try
                                                {
                                                    mDrv.Abort();
                                                }
                                                catch { }
                                            }
                                        }
                                    }
                                    mSDC.EndOfDispense();
                                }
                            }
                            // An abort counts as stopped. The weight is still read and added to
                            // _DispensedML, but the round is not used for tolerance or correction.
                            mStopped = mStopped || mDrv._AbortSent;
                            mArgs = new SteadyWeightRequestEventArgs();
                            OnSteadyWeightRequest(mArgs, mDrv);
                            GetSteadyWeightResult mW = mArgs.eventResult;
                            if (mW.Succesful)
                            { 
                                // In demo mode with a non-manual scale, the reading is replaced by
                                // ExpML × dispenses, so DetML comes out as ExpML / SW.
                                if(mDrv.DemoMode && !(mDrv.ScaleDrv is ZalbeTro.Scales.ManualScale))
                                {
                                    mW.Weight = pData.ExpML * mDispNumber;
                                }
                                // Example: 0.78 g over 3 dispenses with SW 1.3 gives DetG 0.26 g
                                // and DetML 0.2 ml.
                                pData.DetG = mW.Weight / mDispNumber;
                                pData.DetML = pData.DetG / pData.SW;

                                OnCalibrationStop(new CalibrationStopEventArgs(
                                    pData.DetML, pData.DetG, mCSEA));
                                if (mW.Weight >= 0)
                                {
                                    _DispensedML += mW.Weight / pData.SW;
                                    if (!mStopped)
                                    {
                                        // Both limits are inclusive.
                                        pData.DetInTolerance = 
                                            pData.DetML <= mCSEA.MaxML && pData.DetML >= mCSEA.MinML;
                                        mCorrections.Add(pData.DetML);
                                        mStepsArray.Add(pData.Steps);
                                        rvRes = true;
                                    }
                                }
                            }
                            else { return false; }

                            // An in-tolerance result ends the loop at once with the current Steps.
                            if (pData.DetInTolerance)
                            {
                                mCalibrate = false;
                            }
                            else if (rvRes && !mDrv._AbortSent && pAllowMoreTime)
                            {
                                // Picks the earlier round whose average is closest to ExpML,
                                // considering only positive readings.
                                int mCorrInd = -1;
                                double mMinDelta = Double.MaxValue;
                                double mMaxDelta = Double.MinValue;
                                for (int c1 = 0; c1 < mCorrections.Count; c1++)
                                {
                                    double mCalculated =
                                        Math.Abs(mCorrections[c1] - pData.ExpML);
                                    if (mCalculated < mMinDelta && mCorrections[c1] > 0)
                                    {
                                        mMinDelta = mCalculated;
                                        mCorrInd = c1;
                                    }
                                    if (mCalculated > mMaxDelta)
                                    {
                                        mMaxDelta = mCalculated;
                                    }
                                }
                                int mNewSteps = pData.Steps;
                                if (mCorrInd >= 0)
                                {
                                    // The correction starts from the best round's steps, not the
                                    // last round's. The new count is scaled by ExpML/DetML.
                                    // Example: 100 steps gave 0.45 ml for 0.5 expected, so
                                    // round(100 × 0.5 / 0.45) = 111. Decimal Math.Round rounds
                                    // halves to even.
                                    pData.Steps = mStepsArray[mCorrInd];
                                    pData.DetML = mCorrections[mCorrInd];
                                    mNewSteps = (int)Math.Round((decimal)((double)((double)
                                        (pData.Steps * pData.ExpML) / pData.DetML)), 0);
                                }
                                else if (pData.DetML == 0)
                                {
                                    // With no positive reading at all and a zero result, the count
                                    // is just raised by 2 steps.
                                    mNewSteps = pData.Steps + 2;
                                }

                                // After the fourth round the loop ends, and Steps is left at the
                                // best round's value, not the newly computed one.
                                if (mCounts > 3)
                                {
                                    mCalibrate = false;
                                }
                                else
                                {
                                    pData.Steps = mNewSteps;
                                    mCalibrate = true;
                                }
                            }
                            else
                            {
                                // Out of tolerance without permission to retry, or after a stop:
                                // the loop ends after this round.
                                mCalibrate = false;
                            }
                        }
                        else { return false; }
                    }
                    else { mCalibrate = false; }
                }
                // True whenever a correction round changed Steps, even if the final value is from
                // the best round.
                pData.RecalculatedSteps = pData.Steps != mOldSteps;
            }
            catch
            {
                rvRes = false;
            }
            return rvRes;
        }

        /// <summary>
        /// The board's maximum speed, against which every speed percent in this class is scaled.
        /// </summary>
        public override double MaxSpeed
        {
            get { return AECDefault.MaxSpeed; }
        }

        public override double DefaultVolumetricCalibration
        {
            get { return AECDefault.DefaultVolumetricCalibration; }
        }

        #region DropsCalibration

        /// <summary>
        /// Raised by CalibrateDrop after the 400-step move. The handler fills in Drops and
        /// Succesful.
        /// </summary>
        public event DropsNumberRequestEventHandler DropsNumberRequest;
        /// <summary>
        /// Raised before the tare of the drop-count move.
        /// </summary>
        public event EventHandler DropsCalibrationStart;

        /// <summary>
        /// With no subscriber the arguments are left as they were.
        /// </summary>
        public void OnDropsNumberRequest(DropsNumberRequestEventArgs e)
        {
            if (this.DropsNumberRequest != null)
            {
                this.DropsNumberRequest(this, e);
            }
        }
        public void OnDropsCalbrationStart()
        {
            if (this.DropsCalibrationStart != null)
            {
                this.DropsCalibrationStart(this, new EventArgs());
            }
        }
        #endregion

        /// <summary>
        /// With the dispenser's scale enabled, tares directly and reports the current weight, with
        /// success meaning the tare succeeded. Otherwise the base tare request is raised.
        /// </summary>
        private void OnTareScaleRequest(SteadyWeightRequestEventArgs pTareRequest, AECDispenser pDrv)
        {
            try
            {
                if (pDrv.Settings.ScaleEnable)
                {
                    var mTareRes = pDrv.ScaleDrv.Tare();
                    pTareRequest.eventResult =
                       new GetSteadyWeightResult(pDrv.ScaleDrv.CurrentWeight.PCWeight);
                    pTareRequest.eventResult.Succesful = (mTareRes == E_TareResult.Succesful);
                }
                else
                {
                    base.OnTareScaleRequest(pTareRequest);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// With the scale enabled, Succesful means the reading was steady, and the weight is the
        /// scale's value. Otherwise the base weight request handles it.
        /// </summary>
        private void OnSteadyWeightRequest(
            SteadyWeightRequestEventArgs pWeightRequest, AECDispenser pDrv)
        {
            try
            {
                if (pDrv.Settings.ScaleEnable)
                {
                    var mSteadyWeight = pDrv.ScaleDrv.GetSteadyWeight();
                    pWeightRequest.eventResult =
                        new GetSteadyWeightResult(mSteadyWeight.PCWeight);
                    pWeightRequest.eventResult.Succesful = mSteadyWeight.IsSteady;
                }
                else
                {
                    base.OnSteadyWeightRequest(pWeightRequest);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
