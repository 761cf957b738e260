/*
 * Volumetric calibration model for a dispenser, in four nested layers. A per-circuit list of
 * calibration data, owned by a VDispenser, holds each circuit's tolerances, minimum ML and minimum
 * steps, gravimetric settings, can capacity and dispensed ML. Each calibration record owns a list
 * of ML thresholds. Each threshold has a speed, a tolerance, a factor and optional calibration
 * points, and can convert a requested ML amount into a step count. Parent links run upward from a
 * threshold to its list and from that list to its calibration record. MaxSpeed and
 * DefaultVolumetricCalibration are readable at every layer.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Collections;
using SelbeBex;
using HERO_UnitText;
using HERO_UnitText.FileNames;
using HERO_UnitText.DbDescriptions;

namespace VelvoVex
{
    /// <summary>
    /// Calibration data for one circuit. It loads and saves itself as XML, can be cloned from
    /// another instance and validated, and exposes calibration calls that each take a pSW value.
    /// </summary>
    public interface IVolumetricCalibrationData
    {
        int Circuit { get; set; }
        DispensingTolerance MaximumTolerance { get; set; }
        DispensingTolerance AdviseTolerance { get; set; }
        double VolumetricMinML { get; set; }
        /// <summary>
        /// A nested threshold list whose Parent property points back to this calibration record.
        /// </summary>
        IVolumetricThresholdDataList VolumetricThresholds { get; set; }
        double GravimetricVolumetricSecurityPerc { get; set; }
        double GravimetricAutoCalibrationThrG { get; set; }
        DispensingTolerance GravimetricAutocalibrationTolerance { get; set; }
        int VolumetricMinSteps { get; set; }
        double CanCapacityML { get; set; }
        double DispensedML { get; set; }
        SharedComponentDispensingRules SharedComponentRules { get; set; }
        bool Load();
        bool Save();
        string GetXmlFullFileName();
        void CloneInfoFrom(IVolumetricCalibrationData pSource);
        void ValidateData();
        void PrepareToCalibrate();
        void EndOfCalibration();
        void ResetCalibrationDispensed();
        bool CalibrateFastVolumetric(double pSW);
        bool CalibrateDrop(double pSW);
        /// <summary>
        /// Two overloads select the threshold either by index or by passing the threshold object
        /// itself.
        /// </summary>
        bool CalibrateVolumetricThr(int pIndex, double pSW);
        bool CalibrateVolumetricThr(IVolumetricThresholdData pData, double pSW);
        double MaxSpeed { get; }
        double DefaultVolumetricCalibration { get; }
    }

    /// <summary>
    /// Per-circuit collection of calibration records. Records are found with GetItemFromCircuit,
    /// and the collection also exposes multi-canister settings.
    /// </summary>
    public interface IVolumetricCalibrationDataList : IList<IVolumetricCalibrationData>
    {
        string CalibrationPath { get; }
        VDispenser Parent { get; }
        MultiCanisterSettings MultiCanister { get; }
        bool LoadAll();
        bool LoadAll(int pNumberOfCanisters);
        bool SaveAll();
        IVolumetricCalibrationData GetItemFromCircuit(int pCircuit);
        double MaxSpeed { get; }
        double DefaultVolumetricCalibration { get; }
    }

    /// <summary>
    /// One ML threshold with its speed percentage, tolerance percentage, factor and calibration
    /// points. HasPoints is a separate settable flag next to Points.
    /// </summary>
    public interface IVolumetricThresholdData
    {
        double ML { get; set; }
        double SpeedPerc { get; set; }
        double TolerancePerc { get; set; }
        double Factor { get; set; }
        bool HasPoints { get; set; }
        VolumetricCalibrationPointList Points { get; set; }
        IVolumetricThresholdDataList Parent { get; set; }
        /// <summary>
        /// Converts a requested ML amount into an integer number of steps for this threshold.
        /// </summary>
        int CalculateSteps(double pReqML);
        double MaxSpeed { get; }
        double DefaultVolumetricCalibration { get; }
    }

    /// <summary>
    /// An ordered list of thresholds, plus a global threshold and a fast-calibration ML value.
    /// </summary>
    public interface IVolumetricThresholdDataList : IList<IVolumetricThresholdData>
    {
        /// <summary>
        /// Reorders the thresholds by ML using the given E_SortingMode and returns a bool result.
        /// </summary>
        bool OrderByML(E_SortingMode pSortingMode);
        IVolumetricCalibrationData Parent { get; set; }
        double FastCalibrationML { get; set; }
        IVolumetricThresholdData GlobalThreshold { get; }
        void SetGlobalFactor(double pGlobalFactor);
        /// <summary>
        /// These lookups return the index, or the threshold itself, for a given ML value.
        /// </summary>
        int GetIndexFromML(double pML);
        IVolumetricThresholdData GetThresholdFromML(double pML);
        void ValidateData();
        double MaxSpeed { get; }
        double DefaultVolumetricCalibration { get; }
    }
}
