namespace HERO_License
{
    #region IActivatedClass
    /// <summary>
    /// Interface to express a Class that works only if activated with an Activation Key
    /// </summary>
    public interface IActivatedClass
    {
        /// <summary>
        /// ActivateClass
        /// </summary>
        /// <param name="pActivateKeys"></param>
        /// <returns></returns>
        bool ActivateClass(byte[] pActivateKeys);

        /// <summary>
        /// DeactivateClass
        /// </summary>
        /// <returns></returns>
        bool DeactivateClass();

        /// <summary>
        /// IsActive
        /// </summary>
        bool IsActive { get;}

        /// <summary>
        /// ActivationKey: if setted lets to activate the class
        /// </summary>
        byte[] ActivationKey { get; set; }
    }
    #endregion
}
