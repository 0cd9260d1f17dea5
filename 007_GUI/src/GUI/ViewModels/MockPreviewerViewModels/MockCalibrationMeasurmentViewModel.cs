/*
 * Declares MockCalibrationMeasurmentViewModel, an empty class with no members, no base class and
 * no interfaces.
 */
using System.Diagnostics.CodeAnalysis;
using Avalonia.Media;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Measurements.Calibration;
using WellaRia.Entities.Measurements.Validation;
using WellaRia.ValueObjects;
using ReactiveUI;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockCalibrationMeasurmentViewModel
{
    
}
