using System;
using System.Xml.Serialization;

using VelvoVex;

namespace TelbeLia
{
    /// <summary>
    ///     Purge settings
    /// </summary>
    [Serializable()]
    public class AECPurgeSettings : PurgeSettings
    {

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public AECPurgeSettings()
            : this(null)
        {
        }

        /// <summary>
        /// Constructor specifying the parent
        /// </summary>
        /// <param name="pParent"></param>
        public AECPurgeSettings(AECPurgeSettingsList pParent)
            : base(pParent)
        {
            // The typed Parent getter below casts _Parent back to AECPurgeSettingsList. The
            // parameterless constructor leaves it null.
            _Parent = pParent;
        }

        #endregion Constructors

        #region From class virtual to concrete

        /// <summary>
        ///     Parent settings list
        /// </summary>
        [XmlIgnore()]
        new public AECPurgeSettingsList Parent
        {
            // This hides the base Parent rather than overriding it, so code holding a
            // PurgeSettings reference reaches the base property. The cast throws if _Parent was
            // set to another type through the base.
            get { return (AECPurgeSettingsList)_Parent; }
            set { _Parent = value; }
        }

        /// <summary>
        ///     Returns a new purge settings
        /// </summary>
        /// <param name="pParent"></param>
        /// <returns></returns>
        protected override IPurgeSettings GetNewOfThis(IPurgeSettingsList pParent)
        {
            // New items made through this hook are AECPurgeSettings. A parent that is not an
            // AECPurgeSettingsList throws InvalidCastException, while null passes.
            return new AECPurgeSettings((AECPurgeSettingsList)pParent);
        }

        /// <summary>
        ///     Returns the step associated to the specified phase index
        /// </summary>
        new public AECPurgeStepList this[int index]
        {
            // This cast relies on the Add and Insert overrides letting only AECPurgeStepList items
            // in.
            get { return (AECPurgeStepList)base[index]; }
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
                // Only AECPurgeStepList items pass. Any other type, and also null because null is
                // never matched by is, throws InvalidCastException.
                if (item is AECPurgeStepList)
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
            // This always throws, even for an AECPurgeStepList held in a PurgeStepList variable,
            // because the overload is chosen by static type.
            throw new InvalidCastException();
        }

        /// <summary>
        ///     Adds the specified step
        /// </summary>
        /// <param name="item"></param>
        public void Add(AECPurgeStepList item)
        {
            // Calls made with an AECPurgeStepList-typed argument bind here, so no type check is
            // needed.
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
                // The same gate as Add: a null or non-AEC item throws InvalidCastException.
                if (item is AECPurgeStepList)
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
            // This always throws, even for an AECPurgeStepList held in a PurgeStepList variable.
            throw new InvalidCastException();
        }

        /// <summary>
        ///     Inserts the specified step on the given index
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public void Insert(int index, AECPurgeStepList item)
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

                // Defaults are filled in only when the list is empty. A list with any entry is
                // left as is. this[0], this[1] and this[2] assume these adds land on an empty list
                // in this order.
                if (Count == 0)
                {
                    Add(new AECPurgeStepList(this, "Normal", new TimeSpan(12, 0, 0)));
                    this[0].Add(new AECPurgeStep(this[0], "Unblock", 0.0, 0.2, 1, false, true, 14, 14));
                    this[0].Add(new AECPurgeStep(this[0], "Purge", 0.500, 25, 1, true));
                    Add(new AECPurgeStepList(this, "Advanced", new TimeSpan(72, 0, 0)));
                    this[1].Add(new AECPurgeStep(this[1], "Unblock", 0.0, 0.2, 3, false, true, 14, 14));
                    this[1].Add(new AECPurgeStep(this[1], "Purge", 1.0, 25, 1, true));
                    // 10 * 24 hours gives an interval of 240 hours, which is 10 days. Normal uses
                    // 12 hours and Advanced uses 72 hours.
                    Add(new AECPurgeStepList(this, "Restore", new TimeSpan(10 * 24, 0, 0)));
                    this[2].Add(new AECPurgeStep(this[2], "Unblock", 0.0, 0.2, 5, false, true, 14, 14));
                    this[2].Add(new AECPurgeStep(this[2], "Purge", 3.0, 50, 1, true));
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
                // Clear runs first, so passing this list itself as pSource leaves it empty. If a
                // clone or cast fails partway, the exception is rethrown and the list is left
                // partly filled.
                Clear();
                for (int i = 0; i < pSource.Count; i++)
                {
                    // Every source item must be ICloneable, and its clone must be an
                    // AECPurgeStepList, or an InvalidCastException is thrown.
                    Add((AECPurgeStepList)((ICloneable)pSource[i]).Clone());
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
