using System;
using System.Runtime.InteropServices;

namespace VelvoVex
{
	public delegate void CalibrationCanEventHandler(object sender, CalibrationCanEventArgs e);
	/// <summary>
	/// Provides information regarding the level of the operation canister.
	/// </summary>
	[Serializable]
	[Guid("1D56AAE8-E51A-69C7-944E-E72A6664F988")]  //COM guid
	[ClassInterface(ClassInterfaceType.None)]
	public class CalibrationCanEventArgs : ComCalibrationCanEventArgsInterface
	{
		/// <summary>
		/// The two fields below are set only by the two-value constructor or the setters. Field
		/// names are part of the binary-serialized form, so renaming them breaks data already
		/// stored.
		/// </summary>
		private double _CapacityML;
		private double _DispensedML;
		/// <summary>
		/// The constructors never set this, so it stays false unless a handler or caller assigns
		/// it.
		/// </summary>
		private bool _UndoCalibration;

		/// <summary>
		/// Initializes a new instance of the <see cref="CalibrationCanEventArgs"/> class.
		/// </summary>
		public CalibrationCanEventArgs() { }


		/// <summary>
		/// Initializes a new instance of the <see cref="CalibrationCanEventArgs"/> class.
		/// </summary>
		/// <param name="pCapacityML">The capacity ML.</param>
		/// <param name="pDispensedML">The dispensed ML.</param>
		public CalibrationCanEventArgs(double pCapacityML, double pDispensedML)
		{
			// Values are stored as given. There is no check that DispensedML stays within
			// CapacityML.
			_CapacityML = pCapacityML;
			_DispensedML = pDispensedML;
		}


		/// <summary>
		/// Gets or sets the capacity ML.
		/// </summary>
		/// <value>The capacity ML.</value>
		public double CapacityML
		{
			get { return _CapacityML; }
			set { _CapacityML = value; }
		}


		/// <summary>
		/// Gets or sets the dispensed ML.
		/// </summary>
		/// <value>The dispensed ML.</value>
		public double DispensedML
		{
			get { return _DispensedML; }
			set { _DispensedML = value; }
		}

        /// <summary>
        /// Gets or sets a value indicating whether [undo calibration].
        /// </summary>
        /// <value><c>true</c> if [undo calibration]; otherwise, <c>false</c>.</value>
        public bool UndoCalibration
        {
            get { return _UndoCalibration; }
            set { _UndoCalibration = value; }
        }


	}
}
