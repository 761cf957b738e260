/*
 * Bundles a VDispenser and a canister index to pass as one object.
 */
namespace VelvoVex
{
	public class frmSharedColorantSettingsArgs
	{
		public VDispenser Drv;
		public int CanisterIndex;

		public frmSharedColorantSettingsArgs()
			:base()
	{

	}
	}
}
