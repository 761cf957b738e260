using System;
using System.Xml.Serialization;
using System.Collections.Generic;
namespace VelvoVex
{
	/// <summary>
	/// Class that implements a list of volumetric calibration data items.
	/// </summary>
	[Serializable]
	public class VolumetricCalibrationDataList : List<IVolumetricCalibrationData>, IVolumetricCalibrationDataList
	{

		/// <summary>
		/// The dispenser parent.
		/// </summary>
		[NonSerialized]
		protected VDispenser _Parent;

		/// <summary>
		/// The multicanister settings.
		/// </summary>
		protected MultiCanisterSettings _MultiCanister;

		/// <summary>
		/// Initializes a new instance of the <see cref="VolumetricCalibrationDataList"/> class.
		/// </summary>
		public VolumetricCalibrationDataList()
		{
			// Both constructors create the multi-canister settings bound to this list. Loading and
			// saving go through that instance.
			_MultiCanister = new MultiCanisterSettings(this);
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="VolumetricCalibrationDataList"/> class.
		/// </summary>
		/// <param name="pParent">The P parent.</param>
		public VolumetricCalibrationDataList(VDispenser pParent)
		{
			// _Parent is not serialized. After deserialization, SetParent must be called or
			// CalibrationPath returns an empty string.
			_Parent = pParent;
			_MultiCanister = new MultiCanisterSettings(this);
		}


		/// <summary>
		/// Gets the calibration path.
		/// </summary>
		/// <value>The calibration path.</value>
		public virtual string CalibrationPath
		{
			get
			{
				if (_Parent != null)
				{
					return System.IO.Path.Combine(_Parent.DataPath, "CAL");
				}
				else
				{
					return "";
				}
			}
		}


		/// <summary>
		/// Gets or sets the multicanister settings.
		/// </summary>
		/// <value>The multicanister settings.</value>
		public virtual MultiCanisterSettings MultiCanister
		{
			get { return _MultiCanister; }
			set { _MultiCanister = value; }
		}



		/// <summary>
		/// Gets the parent.
		/// </summary>
		/// <value>The parent.</value>
		[XmlIgnore()]
		public virtual VDispenser Parent
		{
			get { return _Parent; }
		}



		/// <summary>
		/// Sets the parent.
		/// </summary>
		/// <param name="pParent">The P parent.</param>
		public virtual void SetParent(VDispenser pParent)
		{
			_Parent = pParent;
		}


		/// <summary>
		/// Loads the volumetric data for all canisters.
		/// </summary>
		public virtual bool LoadAll()
		{
			bool bReturn = false;

			try
			{
				// Parameterless loading always asks for 24 canisters.
				bReturn = LoadAll(24);
			}
			catch
			{
				bReturn = false;
			}

			return bReturn;
		}


		/// <summary>
		/// Loads all.
		/// </summary>
		/// <param name="pNumberOfCanisters">The number of canisters to load volumetric data for.</param>
		public virtual bool LoadAll(int pNumberOfCanisters)
		{
			bool bReturn = false;

			try
			{
				// The list is cleared before loading. If an exception is thrown partway, only the
				// items added so far remain.
				this.Clear();
				bReturn = true;

				// Never loads fewer than 24 entries. Asking for 10 still loads 24, and asking for
				// 30 loads 30.
				pNumberOfCanisters = Math.Max(24, pNumberOfCanisters);


				for (int x = 0; x < pNumberOfCanisters; x++)
				{
					// Item x is created for circuit x + 1, which keeps GetItemFromCircuit's
					// circuit - 1 indexing in step. A failed item stays in the list and loading
					// continues.
					this.Add(new VolumetricCalibrationData(this, x + 1));
					if (!this[x].Load())
					{
						bReturn = false;
					}
				}

				if (bReturn)
				{
					// Multi-canister settings are loaded only if every canister loaded, so the
					// whole call fails if any one canister fails.
					bReturn = _MultiCanister.Load();
				}
			}
			catch
			{
				bReturn = false;
			}

			return bReturn;
		}


		/// <summary>
		/// Saves the volumetric data for all canisters.
		/// </summary>
		public virtual bool SaveAll()
		{
			bool bReturn = false;

			try
			{
				bReturn = true;
				for (int x = 0; x < this.Count; x++)
				{
					if (!this[x].Save())
					{
						bReturn = false;
					}

				}

				if (bReturn)
				{
					// As with loading, multi-canister settings are saved only after every item
					// saved without failure.
					bReturn = _MultiCanister.Save();
				}
			}
			catch
			{
				bReturn = false;
			}

			return bReturn;
		}


		/// <summary>
		/// Gets a reference to the volumetric calibration data from a given circuit number.
		/// </summary>
		/// <param name="pCircuit">A Integer containing the circuit number to get its volumetric data</param>
		/// <returns>A VolumetricCalibrationData with the volumetric data for the canister circuit given</returns>
		public virtual IVolumetricCalibrationData GetItemFromCircuit(int pCircuit)
		{
			try
			{
				// Circuits are 1-based, so circuit 1 is item 0. Circuit 0, a negative circuit, or
				// one past Count throws ArgumentOutOfRangeException.
				return this[pCircuit - 1];
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}




		#region IVolumetricCalibrationDataList Members

		/// <summary>
		/// Gets the max speed; derived lists provide the value.
		/// </summary>
		/// <value>The max speed.</value>
		public virtual double MaxSpeed
		{
			// This base list has no value and throws. Derived lists must override it before
			// anything reads it.
			get { throw new NotSupportedException(); }
		}

		/// <summary>
		/// Gets the default volumetric calibration; derived lists provide the value.
		/// </summary>
		/// <value>The default volumetric calibration.</value>
		public virtual double DefaultVolumetricCalibration
		{
			get { throw new NotSupportedException(); }
		}

		#endregion
	}
}
