using System.Xml.Serialization;

namespace TelbeLia
{
    /// <summary>
    /// Abstract base class for support objects in the dispenser hierarcy.
    /// </summary>
    public abstract class AECSupportClass
    {
        #region Fields
        protected AECDispenser _Parent;
        #endregion Fields

        #region Properties
        /// <summary>
        /// Not serialized to XML, so Parent stays null after deserializing until assigned again.
        /// </summary>
        [XmlIgnore]
        public AECDispenser Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }
        #endregion Properties
    }
}
