/*
 * Keeps a circuit's volumetric thresholds, where each entry covers volumes above the previous
 * entry's ML up to its own ML. Lookups by volume first sort the list ascending, so positions
 * change as a side effect, and indices held across a lookup may then refer to other entries. The
 * entry covering FastCalibrationML acts as the global threshold, and SetGlobalFactor spreads its
 * factor change to all other entries. ValidateData drops invalid entries and refills defaults when
 * the list holds no calibration.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace VelvoVex
{
    [Serializable]
    public class VolumetricThresholdDataList : List<IVolumetricThresholdData>, IVolumetricThresholdDataList
    {
        protected IVolumetricCalibrationData _Parent = null;
        /// <summary>
        /// Volume used by the fast calibration and for picking the global threshold. It is not
        /// written to XML.
        /// </summary>
        protected double _FastCalibrationML = 50.0f;

        public VolumetricThresholdDataList(IVolumetricCalibrationData pParent)
        {
            _Parent = pParent;
        }

        /// <summary>
        /// Sorts in place. A mode other than the two handled here leaves the order unchanged but
        /// still returns true, and an exception from the comparison returns false.
        /// </summary>
        public virtual bool OrderByML(E_SortingMode pSortingMode)
        {
            bool toReturn = false;

            try
            {
                if (pSortingMode == E_SortingMode.Ascendent)
                {
                    this.Sort(VolumetricThresholdData.CompareByMLASC);
                }
                else if(pSortingMode == E_SortingMode.Descendent)
                {
                    this.Sort(VolumetricThresholdData.CompareByMLDESC);
                }
                
                toReturn = true;
            }
            catch
            {
                    toReturn = false;
            }

            return toReturn;
        }

        #region IList<IVolumetricThresholdData> Members

        /// <summary>
        /// This hides List.Add instead of overriding it, so the item's Parent is set only when a
        /// call binds to this class, not when it goes through a
        /// List&lt;IVolumetricThresholdData&gt; reference. A null item throws.
        /// </summary>
        public virtual void Add(IVolumetricThresholdData item)
        {
            item.Parent = this;
            base.Add(item);
        }

        public virtual void Insert(int index, IVolumetricThresholdData item)
        {
            item.Parent = this;
            base.Insert(index, item);
        }

        #endregion

        #region IVolumetricThresholdDataList Members

        [XmlIgnore]
        public virtual IVolumetricCalibrationData Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        [XmlIgnore]
        public virtual double FastCalibrationML
        {
            get { return _FastCalibrationML; }
            set { _FastCalibrationML = value; }
        }

        [XmlIgnore]
        public virtual IVolumetricThresholdData GlobalThreshold
        {
            get 
            {
                // Reading this property sorts the list as a side effect of GetIndexFromML.
                int index = GetIndexFromML(_FastCalibrationML);
                if (index >= 0)
                {
                    return this[index];
                }
                else
                {
                    // An empty list yields a new threshold that is not in the list, so changes
                    // made to it do not reach the list.
                    return new VolumetricThresholdData();
                }
            }
        }

        /// <summary>
        /// Example: a global factor of 2.0 set to 2.2 gives a ratio of 1.1, so another entry at 0.5
        /// becomes 0.55. An empty list leaves everything unchanged.
        /// </summary>
        public virtual void SetGlobalFactor(double pGlobalFactor)
        {
            try
            {
                int index =  GetIndexFromML(_FastCalibrationML);
                
                if(index >= 0)
                {
                    double OldFactor = this[index].Factor;
                    this[index].Factor = pGlobalFactor;
                    double ratio = pGlobalFactor / OldFactor;
                    for (int i = 0; i < this.Count; i++)
                    {
                        if (i != index)
                        {
                            this[i].Factor = this[i].Factor * ratio;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Returns the first entry whose ML is at least pML, or the last entry when pML is above
        /// them all. With entries at 1, 10 and 100 mL, an input of 0.5 or 1 gives 0, 5 or 10 gives
        /// 1, and 50 or 500 gives 2. A single entry always gives 0, and an empty list gives -1.
        /// </summary>
        public virtual int GetIndexFromML(double pML)
        {
            int retValue = -1;
            
            try
            {
                if (this.Count > 0)
                {
                    // The range checks below depend on this ascending order, and the sort is also
                    // why other callers see a reordered list afterwards.
                    this.OrderByML(E_SortingMode.Ascendent);

                    for (int i = 0; i < this.Count && retValue < 0; i++)
                    {
                        if (i == 0)
                        {
                            if (pML <= this[i].ML || i == this.Count - 1)
                            {
                                retValue = i;
                            }
                        }
                        else if (i > 0 && i < this.Count -1)
                        {
                            if (pML > this[i - 1].ML && pML <= this[i].ML)
                            {
                                retValue = i;
                            }
                        }
                        else if (i == this.Count - 1)
                        {
                            retValue = i;
                        }
                    }
                }
            }
            catch
            {
                retValue = -1;
            }
            
            return retValue;
        }

        public virtual double MaxSpeed
        {
            get { throw new NotSupportedException(); }
        }

        public virtual double DefaultVolumetricCalibration
        {
            get { throw new NotSupportedException(); }
        }

        public virtual IVolumetricThresholdData GetThresholdFromML(double pML)
        {
            try
            {
                // Resolves through GetIndexFromML, so this lookup also sorts the list in place.
                int index = GetIndexFromML(pML);
                if (index >= 0)
                {
                    return this[index];
                }
                else
                {
                    return new VolumetricThresholdData();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #endregion

        #region IData Members

        /// <summary>
        /// Walks backwards so that RemoveAt does not skip the entry that slides into the removed
        /// position. A factor at or below zero becomes 1 before an entry with ML at or below zero
        /// is removed.
        /// </summary>
        public virtual void ValidateData()
        {
            try
            {
                for (int i = this.Count - 1; i >= 0; i--)
                {
                    if (this[i].Factor <= 0)
                    {
                        this[i].Factor = 1.0f;
                    }
                    if (this[i].ML <= 0)
                    {
                        this.RemoveAt(i);
                    }
                }

                // The list counts as uncalibrated when it is empty, or when every entry still has
                // a Factor of exactly 1 and no points. It is then cleared and refilled with the
                // three default entries, added through Add so that their Parent is set.
                bool zeroData = false;
                if (this.Count == 0)
                {
                    zeroData = true;
                }
                else
                {
                    zeroData = true;
                    for (int i = 0; i < this.Count && zeroData != false; i++)
                    {
                        if (this[i].Factor != 1f || this[i].HasPoints)
                        {
                            zeroData = false;
                        }
                    }

                    if (zeroData)
                    {
                        this.Clear();
                    }
                }

                if (zeroData)
                {
                    this.Add(new VolumetricThresholdData(1.0f, 8.0f, 10, 1f, false));
                    this.Add(new VolumetricThresholdData(10.0f, 30.0f, 5.0f, 1f, false));
                    this.Add(new VolumetricThresholdData(100.0f, 80.0f, 1.0f, 1f, false));
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #endregion
    }
}
