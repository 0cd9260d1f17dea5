/*
 * Backs the dialog that edits an existing recording's metadata. Every property reads and writes
 * the configuration object directly, so the configuration is the only copy of the edited values.
 * The same configuration goes to the confirm button. Two setters also work out visibility flags,
 * for the calibration fields and the custom electrolyte name. A two-option slider reads and writes
 * RecordingType through the property, so slider changes go through the same setter and keep those
 * flags in step.
 */
using System.ComponentModel.DataAnnotations;
using DataAnnotations = GUI.DataAnnotations;
using WellaRia.Entities.Recordings;
using WellaRia.Services.Recordings;
using WellaRia.DomainEvents.Recordings;
using GUI.Services.UserInputPrompts;

namespace GUI.ViewModels.DialogWindows;

public class EditRecordingDialogWindowViewModel : IEditRecordingDialogWindowViewModel
{
    private IRecordingConfiguration _userDefinedConfiguration;

    private List<ElectrolyteType> _availableElectrolyteTypes;
    private readonly TwoOptionSliderButtonViewModel<RecordingType> _recordingTypeSliderViewModel;

    public EditRecordingDialogWindowViewModel(List<ElectrolyteType> availableElectrolyteTypes,
        IButtonViewModelFactory buttonViewModelFactory, IRecordingConfiguration userDefinedConfiguration,
        UserEditExistingRecordingPrompt dialogWindowPrompt)
    {
        _availableElectrolyteTypes = availableElectrolyteTypes;
        _userDefinedConfiguration = userDefinedConfiguration;
        ConfirmButtonViewModel =
            buttonViewModelFactory.CreateDialogWindowConfirmButton(userDefinedConfiguration, dialogWindowPrompt,
                "Confirm");
        CancelButtonViewModel = buttonViewModelFactory.CreateDialogWindowCancelButton(dialogWindowPrompt);
        // The slider is created before the assignments below, so the RecordingType setter finds it
        // non-null when notifying it.
        _recordingTypeSliderViewModel = new TwoOptionSliderButtonViewModel<RecordingType>(
            () => RecordingType,
            value => RecordingType = value,
            RecordingType.Sample,
            RecordingType.Calibration,
            "Sample", 
            "Calibration");

        // These assignments write back the configuration's own values. Their purpose is to run the
        // setters, which set ConcentrationAndParticleSizeVisible and ElectrolyteIsCustom. Without
        // them, both flags would stay false whatever the configuration holds.
        RecordingType = userDefinedConfiguration.RecordingType;
        ElectrolyteType = userDefinedConfiguration.ElectrolyteType;
    }

    public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;


    [Required(ErrorMessage = "Investigation ID is Required")]
    public string InvestigationId
    {
        get => _userDefinedConfiguration.InvestigationId;
        set
        {
            // This setter and the other plain setters below write and raise PropertyChanged on
            // every assignment, with no equality check, unlike the rename dialog's Name.
            _userDefinedConfiguration.InvestigationId = value;
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(InvestigationId)));
        }
    }

    [Required(ErrorMessage = "Name is Required")]
    public string Name
    {
        get => _userDefinedConfiguration.Name;
        set
        {
            _userDefinedConfiguration.Name = value;
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(Name)));
        }
    }

    /// <summary>
    /// Combines the label from DeviceTypeService with " ID". No PropertyChanged is raised for it,
    /// so it is read from the configuration's device type without change notifications.
    /// </summary>
    public string ChipOrNanoporeIdLabel => DeviceTypeService.GetChipOrNanoporeLabel(_userDefinedConfiguration.DeviceType)+ " ID";

    [Required(ErrorMessage = "ID is Required")]
    public string NanoporeId
    {
        get => _userDefinedConfiguration.NanoporeId;
        set
        {
            _userDefinedConfiguration.NanoporeId = value;
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(NanoporeId)));
        }
    }

    public RecordingType RecordingType
    {
        get => _userDefinedConfiguration.RecordingType;
        set
        {
            // Only Calibration shows the particle size and concentration fields. Sample or any
            // other value hides them.
            _userDefinedConfiguration.RecordingType = value;

            if (value == RecordingType.Calibration)
                ConcentrationAndParticleSizeVisible = true;
            else
                ConcentrationAndParticleSizeVisible = false;

            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(RecordingType)));
            PropertyChanged?.Invoke(this,
                new System.ComponentModel.PropertyChangedEventArgs(nameof(ConcentrationAndParticleSizeVisible)));
            // The null-conditional matters only if this setter runs before the slider field is
            // assigned. In the constructor the slider already exists by then.
            _recordingTypeSliderViewModel?.NotifySelectionChanged();
        }
    }

    /// <summary>
    /// Required and the Numeric attribute both check this property. It stays nullable so an empty
    /// field can be reported by Required.
    /// </summary>
    [Required(ErrorMessage = "Dilution is Required")]
    [DataAnnotations.Numeric("Dilution factor must be a number")]
    public double? DilutionFactor
    {
        get => _userDefinedConfiguration.DilutionFactor;
        set
        {
            _userDefinedConfiguration.DilutionFactor = value;
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(DilutionFactor)));
        }
    }

    public ElectrolyteType ElectrolyteType
    {
        get => _userDefinedConfiguration.ElectrolyteType;
        set
        {
            _userDefinedConfiguration.ElectrolyteType = value;

            // Only Custom shows the custom-name field. Every other electrolyte hides it.
            if (value == ElectrolyteType.Custom)
                ElectrolyteIsCustom = true;
            else
                ElectrolyteIsCustom = false;

            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(ElectrolyteType)));
            PropertyChanged?.Invoke(this,
                new System.ComponentModel.PropertyChangedEventArgs(nameof(ElectrolyteIsCustom)));
        }
    }

    public string CustomElectrolyteName
    {
        get => _userDefinedConfiguration.CustomElectrolyteName;
        set
        {
            _userDefinedConfiguration.CustomElectrolyteName = value;
            PropertyChanged?.Invoke(this,
                new System.ComponentModel.PropertyChangedEventArgs(nameof(CustomElectrolyteName)));
        }
    }

    /// <summary>
    /// The attribute's argument is the name of ConcentrationAndParticleSizeVisible as a plain
    /// string, so renaming that property means updating this literal and the one below.
    /// </summary>
    [DataAnnotations.NullableNumeric("ConcentrationAndParticleSizeVisible")]
    public double? CalibrationParticleSize_nm
    {
        get => _userDefinedConfiguration.CalibrationParticleSize_nm;
        set
        {
            _userDefinedConfiguration.CalibrationParticleSize_nm = value;
            PropertyChanged?.Invoke(this,
                new System.ComponentModel.PropertyChangedEventArgs(nameof(CalibrationParticleSize_nm)));
        }
    }

    [DataAnnotations.NullableNumeric("ConcentrationAndParticleSizeVisible")]
    public double? CalibrationParticleConcentration_pPerMl
    {
        get => _userDefinedConfiguration.CalibrationParticleConcentration_pPerMl;
        set
        {
            _userDefinedConfiguration.CalibrationParticleConcentration_pPerMl = value;
            PropertyChanged?.Invoke(this,
                new System.ComponentModel.PropertyChangedEventArgs(nameof(CalibrationParticleConcentration_pPerMl)));
        }
    }

    public List<ElectrolyteType> ElectrolyteTypes => _availableElectrolyteTypes;
    public ISliderButtonViewModel RecordingTypeSliderViewModel => _recordingTypeSliderViewModel;

    /// <summary>
    /// The setter is private: only the RecordingType setter changes this flag, and it raises
    /// PropertyChanged for it there.
    /// </summary>
    public bool ConcentrationAndParticleSizeVisible { get; private set; }

    /// <summary>
    /// Set only by the ElectrolyteType setter, which raises PropertyChanged for it.
    /// </summary>
    public bool ElectrolyteIsCustom { get; private set; }

    public IButtonViewModel ConfirmButtonViewModel { get; }

    public IButtonViewModel CancelButtonViewModel { get; }
}
