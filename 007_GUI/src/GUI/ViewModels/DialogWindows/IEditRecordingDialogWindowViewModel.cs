/*
 * Contract for editing a recording's details, built on the confirm/cancel dialog. RecordingType is
 * switched through a slider, and the calibration particle size and concentration are nullable
 * fields shown according to ConcentrationAndParticleSizeVisible. A custom electrolyte name applies
 * when ElectrolyteIsCustom is true, and ElectrolyteTypes fills the combobox.
 */
using System.Collections.Generic;
using WellaRia.DomainEvents.Recordings;

namespace GUI.ViewModels.DialogWindows;

public interface IEditRecordingDialogWindowViewModel : IDialogWindowViewModel
{
    public string ChipOrNanoporeIdLabel { get; }
    // Common properties
    public string InvestigationId { get; set; }
	public string Name { get; set; }
	public string NanoporeId { get; set; }
	public RecordingType RecordingType { get; set; }
	public double? DilutionFactor { get; set; }
	public ElectrolyteType ElectrolyteType { get; set; }
	public string? CustomElectrolyteName { get; set; }
	public double? CalibrationParticleSize_nm { get; set; }
	public double? CalibrationParticleConcentration_pPerMl { get; set; }

	// Collections for comboboxes to query from
	public List<ElectrolyteType> ElectrolyteTypes { get; }

    // View model data
    public ISliderButtonViewModel RecordingTypeSliderViewModel { get; }
    
    // visibility
    public bool ConcentrationAndParticleSizeVisible { get; }
    public bool ElectrolyteIsCustom { get; }
}
