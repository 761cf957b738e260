/*
 * Restricts a purge-step list to AECPurgeStep items and types its parent as AECPurgeSettings. A
 * PurgeStep-typed argument is always rejected, the interface overloads check the runtime type, and
 * the AECPurgeStep overloads pass straight to the base list. GetNewOfThis creates another list of
 * this type.
 */
using System;
using VelvoVex;


namespace TelbeLia
{
    [Serializable]
    public class AECPurgeStepList : PurgeStepList
    {
        public AECPurgeStepList() : this(null)
        {
        }

        public AECPurgeStepList(AECPurgeSettings pParent) : this(pParent, "", 0)
        {
        }

        /// <summary>
        /// The cast truncates the alert time to whole minutes; for example, 1 h 30 min 45 s becomes
        /// 90.
        /// </summary>
        public AECPurgeStepList(AECPurgeSettings pParent, string pName, TimeSpan pAlertTime) : this(pParent, pName, (int)pAlertTime.TotalMinutes)
        {
        }



        public AECPurgeStepList(AECPurgeSettings pParent, string pName, int pAlertTimeMinutes) : base(pParent, pName, pAlertTimeMinutes)
        {
        }


	


	    [System.Xml.Serialization.XmlIgnore()]
	    public new AECPurgeSettings Parent
	    {
		    get { return (AECPurgeSettings) _Parent; }
		    set { _Parent = value;}
	    }



















	    protected override IPurgeStepList GetNewOfThis(IPurgeSettings pParent, string pName, int pAlertTimeMinutes)
	    {
		    // Any non-null pParent that is not AECPurgeSettings throws InvalidCastException.
		    return new AECPurgeStepList((AECPurgeSettings) pParent, pName, pAlertTimeMinutes);
	    }



	    public new AECPurgeStep this[int index]
	    {
		    get {return (AECPurgeStep) base[index];}
		    set {base[index] = value;}
	    }
	    public  override void Add(IPurgeStep item)
	    {
		    try
		    {
			    if (item is AECPurgeStep)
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
	    /// <summary>
	    /// Throws even when the object is an AECPurgeStep held in a PurgeStep-typed variable,
	    /// because overload resolution picks this overload.
	    /// </summary>
	    public override void Add(PurgeStep item)
	    {
		    throw new InvalidCastException();
	    }
	    public void Add(AECPurgeStep item)
	    {
		    base.Add(item);
	    }


	    public override void Insert(int index, IPurgeStep item)
	    {
		    try
		    {
			    if (item is AECPurgeStep)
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
	    public override void Insert(int index, PurgeStep item)
	    {
		    throw new InvalidCastException();
	    }
	    public void Insert(int index, AECPurgeStep item)
	    {
		    base.Insert(index, item);
	    }
    }
}
