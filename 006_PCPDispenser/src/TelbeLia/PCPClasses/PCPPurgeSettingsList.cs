using System;
using System.Xml.Serialization;
using VelvoVex;

namespace TelbeLia
{
    /// <summary>
    ///     Purge settings list
    /// </summary>
    [Serializable()]
    public class AECPurgeSettingsList : PurgeSettingsList
    {

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public AECPurgeSettingsList()
            : this(null)
        { }

        /// <summary>
        /// Constructor specifying the parent
        /// </summary>
        /// <param name="pParent"></param>
        public AECPurgeSettingsList(AECDispenser pParent)
            : base(pParent)
        { }

        /// <summary>
        /// Constructor specifying the parent  and also the number of circuits
        /// </summary>
        /// <param name="pParent"></param>
        /// <param name="pNumberOfCircuits"></param>
        public AECPurgeSettingsList(AECDispenser pParent, int pNumberOfCircuits)
            : base(pParent, pNumberOfCircuits)
        { }

        #endregion Constructors

        #region From class virtual to concrete

        /// <summary>
        ///     Parent definition list
        /// </summary>
        [XmlIgnore()]
        new public AECDispenser Parent
        {
            // This hides the base Parent rather than overriding it. The cast throws if _Parent
            // holds something other than an AECDispenser.
            get { return (AECDispenser)_Parent; }
            set { _Parent = value; }
        }

        /// <summary>
        ///     Returns a purge settins given its index
        /// </summary>
        new public AECPurgeSettings this[int index]
        {
            // This cast relies on the Add and Insert overrides letting only AECPurgeSettings items
            // in.
            get { return (AECPurgeSettings)base[index]; }
            set { base[index] = value; }
        }

        /// <summary>
        ///     Adds the specified phase
        /// </summary>
        /// <param name="item"></param>
        public override void Add(IPurgeSettings item)
        {
            try
            {
                // Only AECPurgeSettings items pass. Null and any other type throw
                // InvalidCastException.
                if (item is AECPurgeSettings)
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
        ///     Adds the specified phase
        /// </summary>
        /// <param name="item"></param>
        public override void Add(PurgeSettings item)
        {
            // This always throws, even for an AECPurgeSettings held in a PurgeSettings variable,
            // because the overload is chosen by static type.
            throw new InvalidCastException();
        }

        /// <summary>
        ///     Adds the specified phase
        /// </summary>
        /// <param name="item"></param>
        public void Add(AECPurgeSettings item)
        {
            base.Add(item);
        }
        /// <summary>
        ///     Inserts the specified phase at the given index
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public override void Insert(int index, IPurgeSettings item)
        {
            try
            {
                // The same gate as Add: a null or non-AEC item throws InvalidCastException.
                if (item is AECPurgeSettings)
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
        ///     Inserts the specified phase at the given index
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public override void Insert(int index, PurgeSettings item)
        {
            // This always throws, even for an AECPurgeSettings held in a PurgeSettings variable.
            throw new InvalidCastException();
        }

        /// <summary>
        ///     Inserts the specified phase at the given index
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public void Insert(int index, AECPurgeSettings item)
        {
            base.Insert(index, item);
        }

        #endregion From class virtual to concrete

        #region Interface implementation

        /// <summary>
        ///     Add new object of class IPurgeSettings
        /// </summary>
        public override void Add()
        {
            // The new entry is built with a null parent, and this method does not set one.
            Add(new AECPurgeSettings());
        }

        /// <summary>
        ///     Sorts the purging formula list in order to optimize the
        ///     purging that last longer
        /// </summary>
        /// <param name="pFormula"></param>
        protected override void OnOptimizingPurgingFormula(DispensingFormula pFormula)
        {
            try
            {
                // Reordering happens only for simultaneous boards with a known parent. Otherwise
                // the formula order is left unchanged.
                if (Parent != null && Parent.BoardVersion.IsSimultaneous)
                {
                    int iAddedFormulaTimes = 0;
                    int iCurrCircuit = 0;
                    int iBoardIndexMultiplayer = 0;
                    // Each component gets a bookmark of board index * 1000 plus its position in
                    // the current run of equal circuits. The counter resets only when the circuit
                    // differs from the previous component. For example, circuits 5, 5 and 12 on
                    // boards 0, 0 and 1 give 0, 1 and 1000. Runs stay within their board's range
                    // only below 1000 entries.
                    for (int i = 0; i < pFormula.Count; i++)
                    {
                        // iCurrCircuit starts at 0, so a leading run on circuit 0 keeps multiplier
                        // 0 and starts counting at 1.
                        if (iCurrCircuit != ((DispensingFormulaComp)pFormula[i]).Circuit)
                        {
                            iAddedFormulaTimes = 0;
                            iCurrCircuit = ((DispensingFormulaComp)pFormula[i]).Circuit;
                            iBoardIndexMultiplayer = new AECBoardIndexCircuits(iCurrCircuit).BoardIndex * 1000;
                        }
                        else
                        {
                            iAddedFormulaTimes++;
                        }
                        ((DispensingFormulaComp)pFormula[i]).ReferredOrderBookMark = iBoardIndexMultiplayer + iAddedFormulaTimes;
                    }

                    // Sorting ascending groups components by board index, and by position within
                    // each run inside a board. Any exception is swallowed, which can leave
                    // bookmarks partly set and the sort skipped.
                    pFormula.Sort(DispensingFormulaComp.CompareByBookmark);
                }
            }
            catch
            { }
        }

        #endregion Interface Implementation

    }

}
