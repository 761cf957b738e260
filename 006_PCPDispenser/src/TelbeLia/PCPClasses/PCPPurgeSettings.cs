using System;
using System.Xml.Serialization;

using VelvoVex;

namespace TelbeLia
{
    /// <summary>
    ///     Purge settings
    /// </summary>
    [Serializable()]
    public class GARDENIAPurgeSettings : PurgeSettings
    {

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public GARDENIAPurgeSettings()
            : this(null)
        {
        }

        /// <summary>
        /// Constructor specifying the parent
        /// </summary>
        /// <param name="pParent"></param>
        public GARDENIAPurgeSettings(GARDENIAPurgeSettingsList pParent)
            : base(pParent)
        {
            _Parent = pParent;
        }

        #endregion Constructors

        #region From class virtual to concrete

        /// <summary>
        ///     Parent settings list
        /// </summary>
        [XmlIgnore()]
        new public GARDENIAPurgeSettingsList Parent
        {
            get { return (GARDENIAPurgeSettingsList)_Parent; }
            set { _Parent = value; }
        }

        /// <summary>
        ///     Returns a new purge settings
        /// </summary>
        /// <param name="pParent"></param>
        /// <returns></returns>
        protected override IPurgeSettings GetNewOfThis(IPurgeSettingsList pParent)
        {
            return new GARDENIAPurgeSettings((GARDENIAPurgeSettingsList)pParent);
        }

        /// <summary>
        ///     Returns the step associated to the specified phase index
        /// </summary>
        new public GARDENIAPurgeStepList this[int index]
        {
            get { return (GARDENIAPurgeStepList)base[index]; }
            set { base[index] = value; }
        }

        /// <summary>
        ///     Adds the specified step
        /// </summary>
        /// <param name="item"></param>
        public override void Add(IPurgeStepList item)
        {
            try
            {
                if (item is GARDENIAPurgeStepList)
                {
                    base.Add(item);
                }
                else
                {
                    throw new InvalidCastException();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        ///     Adds the specified step
        /// </summary>
        /// <param name="item"></param>
        public override void Add(PurgeStepList item)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        ///     Adds the specified step
        /// </summary>
        /// <param name="item"></param>
        public void Add(GARDENIAPurgeStepList item)
        {
            base.Add(item);
        }

        /// <summary>
        ///     Inserts the specified step on the given index
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public override void Insert(int index, IPurgeStepList item)
        {
            try
            {
                if (item is GARDENIAPurgeStepList)
                {
                    base.Insert(index, item);
                }
                else
                {
                    throw new InvalidCastException();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        ///     Inserts the specified step on the given index
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public override void Insert(int index, PurgeStepList item)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        ///     Inserts the specified step on the given index
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public void Insert(int index, GARDENIAPurgeStepList item)
        {
            base.Insert(index, item);
        }

        #endregion from class virtual to concrete

        #region Default

        /// <summary>
        ///     Sets the default values
        /// </summary>
        public override void ValidateData()
        {
            try
            {

                if (Count == 0)
                {
                    Add(new GARDENIAPurgeStepList(this, "Normal", new TimeSpan(12, 0, 0)));
                    this[0].Add(new GARDENIAPurgeStep(this[0], "Unblock", 0.0, 0.2, 1, false, true, 14, 14));
                    this[0].Add(new GARDENIAPurgeStep(this[0], "Purge", 0.500, 25, 1, true));
                    Add(new GARDENIAPurgeStepList(this, "Advanced", new TimeSpan(72, 0, 0)));
                    this[1].Add(new GARDENIAPurgeStep(this[1], "Unblock", 0.0, 0.2, 3, false, true, 14, 14));
                    this[1].Add(new GARDENIAPurgeStep(this[1], "Purge", 1.0, 25, 1, true));
                    Add(new GARDENIAPurgeStepList(this, "Restore", new TimeSpan(10 * 24, 0, 0)));
                    this[2].Add(new GARDENIAPurgeStep(this[2], "Unblock", 0.0, 0.2, 5, false, true, 14, 14));
                    this[2].Add(new GARDENIAPurgeStep(this[2], "Purge", 3.0, 50, 1, true));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        ///     Clones the info from the source 
        /// </summary>
        /// <param name="pSource">Source </param>
        public override void CloneInfoFrom(IPurgeSettings pSource)
        {
            try
            {
                Clear();
                for (int i = 0; i < pSource.Count; i++)
                {
                    Add((GARDENIAPurgeStepList)((ICloneable)pSource[i]).Clone());
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion Default

    }

}
