using System;
using System.Collections.Generic;

namespace VelvoVex
{
    #region DispensingFormulaQueue class
    /// <summary>
    /// Contains the list of formulas which will be send to the Dispenser Host
    /// </summary>
    /// <remarks>The class offers a series of callback methods to handle
    /// the changes within the content of this queue due to some internal or
    /// external operations</remarks>
    [Serializable()]
    public class DispensingFormulaQueue : List<DispensingQueueElement>
    {
        #region Members
        /// <summary>
        /// Guards list changes made through this class. CurrentQueueElement, NextElementToSent,
        /// TotalCans and IndexOf read without taking it.
        /// </summary>
        private object _LockObj = new object();
        private bool _AutoSetFormulaID = true;
        private bool _IsBusy;
        /// <summary>
        /// Highest ID handed out so far. It only grows, so IDs freed by Dequeue or Remove are not
        /// reused while this instance lives.
        /// </summary>
        private int _CurrentFormulaID = 0;

        /// <summary>
        /// Handlers live in explicit NonSerialized fields so that serializing the queue does not
        /// carry its subscribers along. A deserialized queue has no handlers.
        /// </summary>
        [NonSerializedAttribute]
        private DispensingQueueElementGenericChangedEventHendler ElementGenericChangedEvent;
        [NonSerializedAttribute]
        private DispensingQueueElementGenericChangedEventHendler ElementAddedEvent;
        [NonSerializedAttribute]
        private DispensingQueueElementGenericChangedEventHendler ElementRemovedEvent;
        [NonSerializedAttribute]
        private DispensingQueueElementGenericChangedEventHendler ElementModifiedEvent;
        [NonSerializedAttribute]
        private DispensingQueueElementAddingEventHendler ElementAddingEvent;
        [NonSerializedAttribute]
        private DispensingQueueElementExcludedEventHendler ElementExcludedEvent;
        [NonSerializedAttribute]
        private DispensingQueueElementSendingEventHendler ElementSendingEvent;
        #endregion

        #region Constructors
        public DispensingFormulaQueue()
        {
            // Runs before any element exists, so an override always sees an empty list.
            OnInitialize();
        }
        #endregion

        #region Events
        public event DispensingQueueElementGenericChangedEventHendler ElementGenericChanged
        {
            add
            {
                ElementGenericChangedEvent += value;
            }
            remove
            {
                ElementGenericChangedEvent -= value;
            }
        }
        public event DispensingQueueElementGenericChangedEventHendler ElementAdded
        {
            add
            {
                ElementAddedEvent += value;
            }
            remove
            {
                ElementAddedEvent -= value;
            }
        }
        public event DispensingQueueElementGenericChangedEventHendler ElementRemoved
        {
            add
            {
                ElementRemovedEvent += value;
            }
            remove
            {
                ElementRemovedEvent -= value;
            }
        }
        public event DispensingQueueElementGenericChangedEventHendler ElementModified
        {
            add
            {
                ElementModifiedEvent += value;
            }
            remove
            {
                ElementModifiedEvent -= value;
            }
        }
        public event DispensingQueueElementAddingEventHendler ElementAdding
        {
            add
            {
                ElementAddingEvent += value;
            }
            remove
            {
                ElementAddingEvent -= value;
            }
        }
        public event DispensingQueueElementExcludedEventHendler ElementExcluded
        {
            add
            {
                ElementExcludedEvent += value;
            }
            remove
            {
                ElementExcludedEvent -= value;
            }
        }
        public event DispensingQueueElementSendingEventHendler ElementSending
        {
            add
            {
                ElementSendingEvent += value;
            }
            remove
            {
                ElementSendingEvent -= value;
            }
        }
        #endregion

        #region Callback functions
        /// <summary>
        /// This function is called when the class is instanciated. It allows
        /// it to be inherited in order to add callback events to specific
        /// instances of this class.
        /// </summary>
        protected virtual void OnInitialize()
        {
        }
        /// <summary>
        /// Invokes the handlers of the ElementGenericChangedEvent event, plus the
        /// specific handlers for a specific event kind
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnElementGenericChanged(DispensingQueueElementGenericChangedEventArgs e)
        {
            try
            {
                // Generic handlers always run before the kind-specific ones. If one throws, the
                // specific handlers are skipped and the exception reaches the caller, which for
                // Enqueue, Dequeue and the removal methods means from inside the queue lock.
                if (ElementGenericChangedEvent != null)
                    ElementGenericChangedEvent(this, e);
                // Any other change type raises only the generic event.
                switch (e.ChangedType)
                {
                    case E_DispensingQueueElementChangedTypes.Added:
                        if (ElementAddedEvent != null)
                            ElementAddedEvent(this, e);
                        break;
                    case E_DispensingQueueElementChangedTypes.Modified:
                        if (ElementModifiedEvent != null)
                            ElementModifiedEvent(this, e);
                        break;
                    case E_DispensingQueueElementChangedTypes.Removed:
                        if (ElementRemovedEvent != null)
                            ElementRemovedEvent(this, e);
                        break;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Invokes the handlers of the ElementAddingEvent event
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnElementAdding(DispensingQueueElementAddingEventArgs e)
        {
            try
            {
                if (ElementAddingEvent != null)
                    ElementAddingEvent(this, e);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Invokes the handlers of the ElementExcludedEvent event
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnElementExcluded(DispensingQueueElementExcludedEventArgs e)
        {
            try
            {
                if (ElementExcludedEvent != null)
                    ElementExcludedEvent(this, e);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Invokes the handlers of the ElementSendingEvent event
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnElementSending(DispensingQueueElementSendingEventArgs e)
        {
            try
            {
                if (ElementSendingEvent != null)
                    ElementSendingEvent(this, e);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region Methods
        public bool AutoSetFormulaID
        {
            get { return _AutoSetFormulaID; }
            set { _AutoSetFormulaID = value; }
        }
        public bool IsBusy
        {
            get { return _IsBusy; }
            set { _IsBusy = value; }
        }
        /// <summary>
        /// Returns the current element of the queue to be processed.
        /// </summary>
        /// <remarks>This element is the first one on the list, even if it is completed and
        /// about to be excluded from the list. The method doesn't take into account the state
        /// of the element. This means that the current element could be NOT sent.</remarks>
        public DispensingQueueElement CurrentQueueElement
        {
            get
            {
                try
                {
                    DispensingQueueElement retVal = null;
                    // Null on an empty queue. No lock is taken, so another thread may dequeue this
                    // element right after it is returned.
                    if (this.Count > 0)
                        retVal = this[0];
                    return retVal;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
        /// <summary>
        /// Returns the next element in the queue which is ready to be send.
        /// </summary>
        public DispensingQueueElement NextElementToSent
        {
            get
            {
                try
                {
                    DispensingQueueElement retVal = null;
                    // An empty queue returns null without raising ElementSending.
                    if (this.Count > 0)
                    {
                        int loop;
                        // Stops at the first element not yet sent, keeping queue order. Elements
                        // already sent ahead of it are skipped.
                        for (loop = 0; loop < this.Count && retVal == null; loop++)
                        {
                            // This reads as (!IsSent) == true, that is, the element has not been
                            // sent.
                            if (!this[loop].IsSent == true)
                            {
                                retVal = this[loop];
                            }
                        }
                        // Raised on every read of this property, even when every element is sent
                        // and retVal is null. A handler may swap the element, or set Handled to
                        // make the property return null.
                        DispensingQueueElementSendingEventArgs e =
                            new DispensingQueueElementSendingEventArgs(retVal);
                        this.OnElementSending(e);
                        if (!e.Handled)
                            retVal = e.QueueElement;
                        else
                            retVal = null;
                    }
                    return retVal;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
        /// <summary>
        /// Returns the number of total cans that will need to be dispensed for all the formulas
        /// inside the queue.
        /// </summary>
        public int TotalCans
        {
            get
            {
                try
                {
                    int retVal = 0;
                    for (int i = 0; i < this.Count; i++)
                        retVal += this[i].CDFormula.TotalPails - this[i].CDFormula.CurrentPail + 1;
                    return retVal;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
        /// <summary>
        /// Adds a new Control and Dispense Formula at the end of the queue
        /// </summary>
        /// <param name="pNewFormula">New ControlAndDispenseArgs element</param>
        public void Enqueue(ControlAndDispenseFormulaArgs pNewFormula)
        {
            try
            {
                //New queue element
                this.Enqueue(new DispensingQueueElement(pNewFormula));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Adds a new Control and Dispense Formula at the end of the queue
        /// </summary>
        /// <param name="pNewElement">New DispensingQueueElement element</param>
        public void Enqueue(DispensingQueueElement pNewElement)
        {
            try
            {
                // ID assignment, the Adding event and the add all happen under one lock, so
                // handlers run while it is held. The same thread may re-enter; other threads wait.
                lock (_LockObj)
                {
                // With AutoSetFormulaID off, the element ID and the formula ID are both left as
                // given.
                if (_AutoSetFormulaID)
                {
                    // A non-zero ID from the caller is kept as is, even if another element already
                    // uses it.
                    if (pNewElement.ID == 0)
                    {
                        //find the biggest ID
                        for (int i = 0; i < this.Count; i++)
                            _CurrentFormulaID = Math.Max(_CurrentFormulaID, this[i].ID);
                        // Counter 2 with queued IDs 3 and 7 gives 8. Counter 9 with the same IDs
                        // gives 10.
                        _CurrentFormulaID++;
                        pNewElement.ID = _CurrentFormulaID;
                    }
                    // Keeps the formula's own ID equal to the queue ID, for caller-supplied IDs
                    // too.
                    pNewElement.CDFormula.Formula.ID = pNewElement.ID;
                }
                // Every enqueued element starts unsent so that NextElementToSent will pick it up,
                // even a clone of one already sent.
                pNewElement.IsSent = false;
                DispensingQueueElementAddingEventArgs e = new DispensingQueueElementAddingEventArgs(pNewElement);
                this.OnElementAdding(e);
                // Only Handled is read back. The element added is pNewElement even if a handler
                // replaced e.QueueElement.
                if (!e.Handled)
                {
                    base.Add(pNewElement);
                    // Count - 1 is the index the element just took.
                    this.OnElementGenericChanged(new DispensingQueueElementGenericChangedEventArgs(
                        E_DispensingQueueElementChangedTypes.Added, pNewElement, this.Count - 1));
                }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Removes the first element of the queue.
        /// </summary>
        /// <remarks>Normally this method should be called rightly after the execution of the
        /// current dispensing operation</remarks>
        public DispensingQueueElement Dequeue()
        {
            try
            {
                lock (_LockObj)
                {
                DispensingQueueElement retVal = null;
                // An empty queue throws ArgumentOutOfRangeException here and raises no event.
                retVal = this[0];
                base.RemoveAt(0);
                // Passes index -1, unlike Remove and RemoveAt, which report the old position.
                // Handlers get the element but not where it was.
                this.OnElementGenericChanged(new DispensingQueueElementGenericChangedEventArgs(
                    E_DispensingQueueElementChangedTypes.Removed, retVal, -1));
                return retVal;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Method called when the queue has been internally modified. The pIndex
        /// parameter represents the index of the modified element.
        /// This method is used to cause the callback action named OnElementGenericChanged.
        /// </summary>
        /// <param name="pIndex">Index of the affected element.</param>
        public void QueueWasModified(int pIndex)
        {
            try
            {
                // No lock is taken. An index outside 0..Count-1 throws
                // ArgumentOutOfRangeException.
                DispensingQueueElementGenericChangedEventArgs e;
                e = new DispensingQueueElementGenericChangedEventArgs(
                    E_DispensingQueueElementChangedTypes.Modified
                    , this[pIndex], pIndex);
                this.OnElementGenericChanged(e);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region Flow control methods

        /// <summary>
        /// These members hide List&lt;T&gt; rather than override it. Calls through a List&lt;T&gt;
        /// or IList reference reach the base methods and skip the lock. Unlike Enqueue, none of
        /// them assigns IDs or resets IsSent.
        /// </summary>
        public virtual new void Add(DispensingQueueElement item)
        {
            try
            {
                lock (_LockObj)
                {
                    // Raises no Added event, so subscribers only hear about elements that came
                    // through Enqueue.
                    base.Add(item);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public virtual new void Insert(int index, DispensingQueueElement item)
        {
            try
            {
                lock (_LockObj)
                {

                    base.Insert(index, item);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public virtual new void AddRange(IEnumerable<DispensingQueueElement> collection)
        {
            try
            {
                lock (_LockObj)
                {
                    base.AddRange(collection);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public virtual new void InsertRange(int index, IEnumerable<DispensingQueueElement> collection)
        {
            try
            {
                lock (_LockObj)
                {
                    base.InsertRange(index, collection);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public virtual new void Remove(DispensingQueueElement item)
        {
            try
            {
                lock (_LockObj)
                {
                    // Position is -1 when the item is not in the queue, and the Removed event is
                    // raised anyway.
                    int position = base.IndexOf(item);
                    base.Remove(item);
                    this.OnElementGenericChanged(new DispensingQueueElementGenericChangedEventArgs(
                        E_DispensingQueueElementChangedTypes.Removed, item, position));

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public virtual new void RemoveAt(int index)
        {
            try
            {
                lock (_LockObj)
                {
                    // Read before removal so that the event can report the element that was at
                    // index.
                    DispensingQueueElement element = base[index];
                    base.RemoveAt(index);
                    this.OnElementGenericChanged(new DispensingQueueElementGenericChangedEventArgs(
                        E_DispensingQueueElementChangedTypes.Removed, element, index));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public virtual new void Clear()
        {
            try
            {
                lock (_LockObj)
                {
                    // No Removed events are raised for the cleared elements, nor by RemoveRange.
                    base.Clear();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public virtual new void RemoveRange(int index, int count)
        {
            try
            {
                lock (_LockObj)
                {
                    base.RemoveRange(index, count);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region Seek method(s)
        /// <summary>
        /// Returns the index of the element whose ID is the same as the one
        /// received as parameter. If there's no such element, it returns -1
        /// </summary>
        /// <param name="pID"></param>
        /// <returns></returns>
        public virtual int IndexOf(int pID)
        {
            int retVal = -1;
            try
            {
                // The first match wins when IDs repeat.
                for (int i = 0; i < this.Count && retVal < 0; i++)
                {
                    if (this[i].ID.Equals(pID))
                        retVal = i;
                }
            }
            catch
            {
                // Any exception during the scan is reported as not found.
                retVal = -1;
            }
            return retVal;
        }
        #endregion
    }
    #endregion
    #region DispensingQueueElement class
    /// <summary>
    /// Defines an structure for one element in the queue. Each element holds the
    /// Formula itself, which can be checked and altered in order to send new arguments to the dispenser
    /// host, the report generated by the dispenser which contains information about how the last
    /// dispensing operation was performed, and the list of partial results returned by the dispenser.
    /// </summary>
    [Serializable()]
    public class DispensingQueueElement : ICloneable
    {
        #region Members
        /// <summary>
        /// IsSent and ID read and write through this object, so a null CDFormula makes both throw
        /// NullReferenceException.
        /// </summary>
        private ControlAndDispenseFormulaArgs _CDFormula = new ControlAndDispenseFormulaArgs();
        private ControlAndDispenseFormulaResult _CDReport;
        private List<ControlAndDispenseFormulaResult> _DispenserPartialResult;
        #endregion
        #region Constructor
        public DispensingQueueElement()
        {
        }
        public DispensingQueueElement(ControlAndDispenseFormulaArgs pCDFormula)
        {
            _CDFormula = pCDFormula;
        }

        #endregion
        #region Methods
        /// <summary>
        /// Stored on CDFormula, so assigning a new CDFormula also replaces IsSent and ID.
        /// </summary>
        public bool IsSent
        {
            get { return _CDFormula.IsSent; }
            set { _CDFormula.IsSent = value; }
        }
        public int ID
        {
            get { return _CDFormula.ID; }
            set { _CDFormula.ID = value; }
        }
        public ControlAndDispenseFormulaArgs CDFormula
        {
            get { return _CDFormula; }
            set { _CDFormula = value; }
        }
        public ControlAndDispenseFormulaResult CDReport
        {
            get { return _CDReport; }
            set { _CDReport = value; }
        }
        public List<ControlAndDispenseFormulaResult> DispenserPartialResult
        {
            get { return _DispenserPartialResult; }
            set { _DispenserPartialResult = value; }
        }
        #endregion

        #region ICloneable Members

        public object Clone()
        {
            try
            {
                DispensingQueueElement retVal = new DispensingQueueElement();
                // Each formula, report and partial result is cloned through its own Clone.
                retVal.CDFormula = (ControlAndDispenseFormulaArgs)CDFormula.Clone();
                if (_CDReport != null)
                    retVal.CDReport = (ControlAndDispenseFormulaResult)_CDReport.Clone();
                // A null list stays null in the clone, and an empty list becomes a new empty list.
                if (this._DispenserPartialResult == null)
                    retVal._DispenserPartialResult = null;
                else
                {
                    retVal._DispenserPartialResult = new List<ControlAndDispenseFormulaResult>();
                    for (int i = 0; i < this._DispenserPartialResult.Count; i++)
                        retVal._DispenserPartialResult.Add((ControlAndDispenseFormulaResult)_DispenserPartialResult[i].Clone());
                }
                return retVal;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion
    }
    #endregion
    #region Events
    #region DispensingQueueElementGenericChangedEventArgs class
    /// <summary>
    /// Defines the parameters that will be sent to the DispensingQueueElementGenericChanged event
    /// </summary>
    [Serializable()]
    public class DispensingQueueElementGenericChangedEventArgs : EventArgs
    {
        #region Members
        private DispensingQueueElement _QueueElement;
        private E_DispensingQueueElementChangedTypes _ChangedType;
        /// <summary>
        /// -1 means no index. It is the default, and it is what Dequeue passes.
        /// </summary>
        private int _QueueElementIndex = -1;
        #endregion
        #region Constructors
        public DispensingQueueElementGenericChangedEventArgs()
        {
        }
        public DispensingQueueElementGenericChangedEventArgs(
            E_DispensingQueueElementChangedTypes pChangedType,
            DispensingQueueElement pQueueElement,
            int pQueueElementIndex)
        {
            _QueueElement = pQueueElement;
            _QueueElementIndex = pQueueElementIndex;
            _ChangedType = pChangedType;
        }
        #endregion
        #region Methods
        public DispensingQueueElement QueueElement
        {
            get { return _QueueElement; }
            set { _QueueElement = value; }
        }
        public int QueueElementIndex
        {
            get { return _QueueElementIndex; }
            set { _QueueElementIndex = value; }
        }
        public E_DispensingQueueElementChangedTypes ChangedType
        {
            get { return _ChangedType; }
            set { _ChangedType = value; }
        }
        #endregion
    }
    #endregion
    #region DispensingQueueElementAddingEventArgs class
    [Serializable()]
    public class DispensingQueueElementAddingEventArgs : EventArgs
    {
        #region Members
        private DispensingQueueElement _QueueElement;
        private bool _Handled;
        #endregion
        #region Constructors
        public DispensingQueueElementAddingEventArgs()
        {
        }
        public DispensingQueueElementAddingEventArgs(DispensingQueueElement pQueueElement)
        {
            _QueueElement = pQueueElement;
        }
        #endregion
        #region Instance methods
        public DispensingQueueElement QueueElement
        {
            get { return _QueueElement; }
            set { _QueueElement = value; }
        }
        /// <summary>
        /// Set to true, this flag indicates that the element adding operation is handled
        /// by the application and it is NOT going to be done in the DispensingFormulaQueue object
        /// </summary>
        public bool Handled
        {
            get { return _Handled; }
            set { _Handled = value; }
        }
        #endregion
    }
    #endregion
    #region DispensingQueueElementExcludedEventArgs
    [Serializable()]
    public class DispensingQueueElementExcludedEventArgs : EventArgs
    {
        #region Members
        private DispensingQueueElement _QueueElement;
        #endregion
        #region Constructors
        public DispensingQueueElementExcludedEventArgs()
        {
        }
        public DispensingQueueElementExcludedEventArgs(DispensingQueueElement pQueueElement)
        {
            _QueueElement = pQueueElement;
        }
        #endregion
        #region Instance methods
        public DispensingQueueElement QueueElement
        {
            get { return _QueueElement; }
            set { _QueueElement = value; }
        }
        #endregion  
    }
    #endregion
    #region DispensingQueueElementStartingEventArgs
    /// <summary>
    /// Inherits QueueElement and Handled from the adding arguments.
    /// </summary>
    [Serializable()]
    public class DispensingQueueElementStartingEventArgs : DispensingQueueElementAddingEventArgs
    {
        #region Constructors
        public DispensingQueueElementStartingEventArgs()
        {
        }
        public DispensingQueueElementStartingEventArgs(DispensingQueueElement pQueueElement)
        {
            QueueElement = pQueueElement;
        }
        #endregion
    }
    #endregion
    #region DispensingQueueElementTerminatedEventArgs
    [Serializable()]
    public class DispensingQueueElementTerminatedEventArgs : DispensingQueueElementStartingEventArgs
    {
        #region Members
        private ControlAndDispenseFormulaResult _Result;
        #endregion
        #region Constructors
        public DispensingQueueElementTerminatedEventArgs()
        {
        }
        public DispensingQueueElementTerminatedEventArgs(DispensingQueueElement pQueueElement)
        {
            QueueElement = pQueueElement;
            // Snapshot of CDReport at construction, so a later change to the element's CDReport is
            // not seen here. A null element throws NullReferenceException.
            _Result = pQueueElement.CDReport;
        }
        #endregion
        #region Instance methods
        public ControlAndDispenseFormulaResult Result
        {
            get { return _Result; }
            set { _Result = value; }
        }
        #endregion
    }
    #endregion
    #region DispensingQueueElementSendingEventArgs
    [Serializable()]
    public class DispensingQueueElementSendingEventArgs : EventArgs
    {
        #region Members
        /// <summary>
        /// May be null when the queue holds no unsent element.
        /// </summary>
        private DispensingQueueElement _QueueElement;
        private bool _Handled;
        #endregion
        #region Constructors
        public DispensingQueueElementSendingEventArgs()
        {
        }
        public DispensingQueueElementSendingEventArgs(DispensingQueueElement pQueueElement)
        {
            _QueueElement = pQueueElement;
        }
        #endregion
        #region Instance methods
        public DispensingQueueElement QueueElement
        {
            get { return _QueueElement; }
            set { _QueueElement = value; }
        }
        /// <summary>
        /// Set to true, this flag indicates that the element sending operation is handled
        /// by the application and no element is going to be returned by the DispensingFormulaQueue object
        /// </summary>
        public bool Handled
        {
            get { return _Handled; }
            set { _Handled = value; }
        }
        #endregion
    }
    #endregion
    #endregion
}
