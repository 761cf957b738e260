/*
 * Holds four volume thresholds that decide, for each dispensing type, whether a dispense needs
 * more than one canister. The values are stored as MultiCanister.xml in the parent list's
 * CalibrationPath. Load reads the file into a temporary instance, copies its values in through
 * CloneInfoFrom, and then ValidateData replaces any non-positive value with its default. Save
 * writes the current values back. Without a parent, neither Load nor Save touches a file, and both
 * return false.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace VelvoVex
{
    [Serializable]
    public class MultiCanisterSettings
    {
        /// <summary>
        /// Supplies CalibrationPath for Load and Save. It is not written to the XML, because only
        /// public fields and properties are serialized.
        /// </summary>
        private IVolumetricCalibrationDataList _Parent = null;
        /// <summary>
        /// These four defaults are the same values that ValidateData restores when a stored value
        /// is zero or negative.
        /// </summary>
        private double _VolumetricThresholdML = 10.0f;
        private double _GravimetricThresholdML = 50.0f;
        private double _GravimetricSecurityML = 20.0f;
        private double _CombinedThresholdML = 30.0f;

        public MultiCanisterSettings()
        {
        }

        public MultiCanisterSettings(IVolumetricCalibrationDataList pParent)
        {
            _Parent = pParent;
        }

        public double VolumetricThresholdML
        {
            get { return _VolumetricThresholdML; }
            set { _VolumetricThresholdML = value; }
        }

        public double GravimetricThresholdML
        {
            get { return _GravimetricThresholdML; }
            set { _GravimetricThresholdML = value; }
        }

        public double GravimetricSecurityML
        {
            get { return _GravimetricSecurityML; }
            set { _GravimetricSecurityML = value; }
        }

        public double CombinedThresholdML
        {
            get { return _CombinedThresholdML; }
            set { _CombinedThresholdML = value; }
        }

        /// <summary>
        /// Calculates if the next dispensing needs multi-canister support according to the dispensing volume.
        /// </summary>
        /// <param name="pML">Amount to dispense in milliliters.</param>
        /// <param name="pDispensingType">Type of dispensing.</param>
        /// <returns>True if it is necessary to use more than one canister.</returns>
        public bool CanDispenseMultiCanister(double pML, E_DispensingType pDispensingType)
        {
            bool retValue, toReturn;
            try
            {
                retValue = false;

                // Volumetric and Gravimetric compare inclusively, while Combined compares
                // strictly. With the defaults, a 10 mL volumetric dispense returns true, a 30 mL
                // combined dispense returns false and a 30.5 mL combined dispense returns true.
                // Other, NotSet and any unlisted type leave the result false.
                switch (pDispensingType)
                {
                    case E_DispensingType.Volumetric:
                        retValue = (pML >= _VolumetricThresholdML);
                        break;

                    case E_DispensingType.Gravimetric:
                        // Both limits must hold. With the defaults of 50 and 20 the second is
                        // implied, but if GravimetricSecurityML is raised to 60, a 55 mL dispense
                        // returns false even though it meets the 50 mL threshold.
                        retValue = (pML >= _GravimetricThresholdML && pML > _GravimetricSecurityML);
                        break;
                    case E_DispensingType.Combined:
                        retValue = (pML > _CombinedThresholdML);
                        break;
                    case E_DispensingType.Other:
                        break;
                    case E_DispensingType.NotSet:
                        break;
                    default:
                        break;
                }

                toReturn = retValue;
            }
            catch (Exception e)
            {
                throw (e);
            }
            return toReturn;
        }

        /// <summary>
        /// A missing file counts as success and keeps the current values. Read or parse errors are
        /// swallowed by the inner catch and leave the result false, but ValidateData still runs.
        /// Only an exception from ValidateData itself reaches the outer catch.
        /// </summary>
        public bool Load()
        {
            bool toReturn = false;

            try
            {
                try
                {
                    if (_Parent != null)
                    {
                        if (System.IO.File.Exists(System.IO.Path.Combine(_Parent.CalibrationPath, "MultiCanister.xml")))
                        {
                            //Deserialize an existing Calibration File.
                            XmlSerializer serializer = new XmlSerializer(typeof(MultiCanisterSettings));
                            TextReader reader = new StreamReader(System.IO.Path.Combine(_Parent.CalibrationPath, "MultiCanister.xml"));
                            MultiCanisterSettings dummy = (MultiCanisterSettings)serializer.Deserialize(reader);
                            reader.Close();
                            // The deserialized instance was built without a parent, and only its
                            // four thresholds are copied, so this instance keeps its own _Parent.
                            this.CloneInfoFrom(dummy);
                            dummy = null;
                            toReturn = true;
                        }
                        else
                        {
                            toReturn = true;
                        }
                    }
                }
                catch
                {
                }

                this.ValidateData();
            }
            catch
            {
                toReturn = false;
            }

            return toReturn;
        }

        /// <summary>
        /// Each zero or negative value is replaced by its own field default, and any positive value
        /// is accepted as it is. Returns true unless an exception occurs.
        /// </summary>
        public bool ValidateData()
        {
            bool toReturn = false;

            try
            {
                if (_VolumetricThresholdML <= 0.0f)
                {
                    _VolumetricThresholdML = 10.0f;
                }
                if (_GravimetricThresholdML <= 0.0f)
                {
                    _GravimetricThresholdML = 50.0f;
                }
                if (_GravimetricSecurityML <= 0.0f)
                {
                    _GravimetricSecurityML = 20.0f;
                }
                if (_CombinedThresholdML <= 0.0f)
                {
                    _CombinedThresholdML = 30.0f;
                }
                toReturn = true;
            }
            catch
            {
                toReturn = false;
            }

            return toReturn;
        }

        /// <summary>
        /// Needs a parent with a non-empty CalibrationPath. Creates the directory when it is absent
        /// and overwrites MultiCanister.xml with the four public threshold properties. Any
        /// exception, such as an I/O failure, gives false.
        /// </summary>
        public bool Save()
        {
            bool toReturn = false;

            try
            {
                if (_Parent != null)
                {
                    String filePath = _Parent.CalibrationPath;
                    
                    if (filePath != "")
                    {
                        if (!Directory.Exists(filePath))
                        {
                            Directory.CreateDirectory(filePath);
                        }

                        XmlSerializer serializer = new XmlSerializer(typeof(MultiCanisterSettings));
                        TextWriter textWriter = new StreamWriter(System.IO.Path.Combine(filePath, "MultiCanister.xml"));
                        serializer.Serialize(textWriter, this);
                        textWriter.Close();
                        toReturn = true;
                    }
                }
            }
            catch
            {
                toReturn = false;
            }

            return toReturn;
        }

        /// <summary>
        /// Copies only the four threshold values, and the parent link stays as it was. A null
        /// source raises NullReferenceException, which is rethrown.
        /// </summary>
        public void CloneInfoFrom(MultiCanisterSettings pSource)
        {
            try
            {
                this._VolumetricThresholdML = pSource.VolumetricThresholdML;
                this._GravimetricSecurityML = pSource.GravimetricSecurityML;
                this._GravimetricThresholdML = pSource.GravimetricThresholdML;
                this._CombinedThresholdML = pSource.CombinedThresholdML;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
