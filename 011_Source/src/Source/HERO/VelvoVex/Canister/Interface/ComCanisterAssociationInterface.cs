/*
 * Exposes to COM, under a fixed GUID, a link between a canister and a colorant (its ID, code,
 * description and SW value). It also exposes reset, association, load, save, validation and
 * cloning operations.
 */
namespace VelvoVex
{
    using System;
    using System.Runtime.InteropServices;

	/// <summary>
	/// GUID
	/// </summary>
    [Guid("DAA4976A-16B8-4BC5-124B-9474A2C3C83F")]
    public interface ComCanisterAssociationInterface
	{
		#region Properties
        Canister Parent { get; set; }


        int ColorantID { get; set; }


        string ColorantCode { get; set; }


        string ColorantDescription { get; set; }


        double ColorantSW { get; set; }


		bool IsNotAssociated { get; }
		#endregion


		#region Methods

		#region Public Methods

		#region Instance Methods
		void Reset();


		/// <summary>
		/// The shorter overloads take only the ID and code, or only the ID.
		/// </summary>
		void SetAssociation(int pColorantID, string pColorantCode, string pColorantDescription, double pColorantSW);


		void SetAssociation(int pColorantID, string pColorantCode);


		void SetAssociation(int pColorantID);


        bool Load();


        bool Save();


		bool ValidateData();


		void CloneInfoFrom(CanisterAssociation pSource);


        object Clone();
		#endregion // Instance Methods
        #endregion // Public Methods
        #endregion // Methods
    }
}
