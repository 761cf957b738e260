// VelvoVex/CommunicationsEventArgs.cs
using System;

namespace VelvoVex
{
	/// <summary>
	/// Event arguments used to notice when a sharedCanister request was requested.
	/// </summary>
	[Serializable]
	public class SharedCanisterRequestEventArgs : EventArgs
	{
		/// <summary>
		/// Gets or sets if this event was handled by the receiver; Handled events are two-way.
		/// </summary>
		public bool Handled = false;

		/// <summary>
		/// Gets or sets the client canister number.
		/// </summary>
		public int ClientCanisterNumber;

		/// <summary>
		/// Gets or sets the server canister number.
		/// </summary>
		public int ServerCanisterNumber;

		/// <summary>
		/// Gets or sets the request result.
		/// </summary>
		public double RequestResult;

		/// <summary>
		/// Gets or sets the shared canister request type.
		/// </summary>
		public E_SharedCanisterRequestType SharedCanisterRequestType;

		/// <summary>
		/// Initializes a new instance of the <see cref="SharedCanisterRequestEventArgs"/> class.
		/// </summary>
		public SharedCanisterRequestEventArgs()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SharedCanisterRequestEventArgs"/> class.
		/// </summary>
		/// <param name="pSharedCanisterRequestType">Type of the P shared canister request.</param>
		public SharedCanisterRequestEventArgs(E_SharedCanisterRequestType pSharedCanisterRequestType)
			: this(0, 0, pSharedCanisterRequestType)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SharedCanisterRequestEventArgs"/> class.
		/// </summary>
		/// <param name="pClientCanisterNumber">The client canister number.</param>
		/// <param name="pServerCanisterNumber">The server canister number.</param>
		/// <param name="pSharedCanisterRequestType">Type of the P shared canister request.</param>
		public SharedCanisterRequestEventArgs(int pClientCanisterNumber, int pServerCanisterNumber, E_SharedCanisterRequestType pSharedCanisterRequestType)
		{
			// Handled starts false. The receiver sets it, and the raiser reads it back after the
			// event returns.
			this.SharedCanisterRequestType = pSharedCanisterRequestType;
			// The single-argument constructor passes 0 for both canister numbers. A 0 here means
			// no specific canister was given.
			this.ClientCanisterNumber = pClientCanisterNumber;
			this.ServerCanisterNumber = pServerCanisterNumber;
		}
	}

	/// <summary>
	/// Event arguments to notice an action to save a shared canister data to the server.
	/// </summary>
	[Serializable]
	public class SharedCanisterSendNeededEventArgs : EventArgs
	{
		/// <summary>
		/// Gets or sets if this event was handled by the receiver; Handled events are two-way.
		/// </summary>
		public bool Handled = false;
		/// <summary>
		/// Gets or sets the client canister number.
		/// </summary>
		public int ClientCanisterNumber;

		/// <summary>
		/// Gets or sets the server canister number.
		/// </summary>
		public int ServerCanisterNumber;

		/// <summary>
		/// Gets or sets the send needed information.
		/// </summary>
		public double SendNeededInformation;

		/// <summary>
		/// Gets or sets the shared canister send needed.
		/// </summary>
		public E_SharedCanisterSendNeededType SharedCanisterSendNeededType;

		/// <summary>
		/// Initializes a new instance of the <see cref="SharedCanisterSendNeededEventArgs"/> class.
		/// </summary>
		public SharedCanisterSendNeededEventArgs()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SharedCanisterSendNeededEventArgs"/> class.
		/// </summary>
		/// <param name="pSharedCanisterSendNeededType">Type of the P shared canister send needed.</param>
		public SharedCanisterSendNeededEventArgs(E_SharedCanisterSendNeededType pSharedCanisterSendNeededType)
			: this(0, 0, pSharedCanisterSendNeededType, 0)
		{
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="SharedCanisterSendNeededEventArgs"/> class.
		/// </summary>
		/// <param name="pSharedCanisterSendNeededType">Type of the P shared canister send needed.</param>
		/// <param name="pSendNeededInformation">The send needed information.</param>
		public SharedCanisterSendNeededEventArgs(E_SharedCanisterSendNeededType pSharedCanisterSendNeededType, double pSendNeededInformation)
			: this(0, 0, pSharedCanisterSendNeededType, pSendNeededInformation)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SharedCanisterSendNeededEventArgs"/> class.
		/// </summary>
		/// <param name="pClientCanisterNumber">The client canister number.</param>
		/// <param name="pServerCanisterNumber">The server canister number.</param>
		/// <param name="pSharedCanisterSendNeededType">Type of the P shared canister send needed.</param>
		/// <param name="pSendNeededInformation">The send needed information.</param>
		public SharedCanisterSendNeededEventArgs(int pClientCanisterNumber, int pServerCanisterNumber, E_SharedCanisterSendNeededType pSharedCanisterSendNeededType, double pSendNeededInformation)
		{
			// The shorter constructors chain here with 0 for both canister numbers. The
			// one-argument form also passes 0 for SendNeededInformation.
			this.SharedCanisterSendNeededType = pSharedCanisterSendNeededType;
			this.SendNeededInformation = pSendNeededInformation;
			// These are public fields, not properties. Their names are part of the serialized
			// form, so renaming one breaks data already stored.
			this.ClientCanisterNumber = pClientCanisterNumber;
			this.ServerCanisterNumber = pServerCanisterNumber;
		}
	}
}
