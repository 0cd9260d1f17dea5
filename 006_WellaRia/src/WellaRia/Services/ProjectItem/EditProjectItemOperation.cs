/*
 * Copies the values from a recording configuration dialog onto an existing Recording and raises a
 * ProjectItemEditedEvent for it. Only recordings can be edited; visiting any other item type
 * throws ArgumentException.
 */
using System;
using Domain.Services.DomainEvents;
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Services.Projects;
using WellaRia.ValueObjects;

namespace WellaRia.Services.ProjectItem
{
	public class EditProjectItemOperation : IProjectItemOperationVisitor
	{
		IUserDefinedConfiguration _userDefinedConfiguration;
		public EditProjectItemOperation(IUserDefinedConfiguration userDefinedConfiguration, IDomainEventPublisher domainEventPublisher)
		{
			this._userDefinedConfiguration = userDefinedConfiguration;
		}

		public bool ProjectItemSupported(IProjectItem projectItem)
			=> projectItem switch
			{
				Recording _ => true,
				_ => false
			};

		public void Visit(Recording recording)
		{
			// If the configuration is not a RecordingConfiguration, the as cast gives null and the
			// following lines throw NullReferenceException.
			RecordingConfiguration recordingConfiguration = _userDefinedConfiguration as RecordingConfiguration;

			recording.InvestigationId = recordingConfiguration.InvestigationId;
			recording.SampleName = recordingConfiguration.Name;
			recording.NanoporeId = recordingConfiguration.NanoporeId;
			recording.RecordingType = recordingConfiguration.RecordingType;
			// DilutionFactor must be set; reading Value on an empty nullable throws
			// InvalidOperationException.
			recording.DilutionFactor = recordingConfiguration.DilutionFactor!.Value;
			recording.ElectrolyteType = recordingConfiguration.ElectrolyteType;
			// Custom electrolytes keep the name the user typed; predefined types store the enum's
			// description text.
			recording.ElectrolyteName = recordingConfiguration.ElectrolyteType == ElectrolyteType.Custom
				? recordingConfiguration.CustomElectrolyteName
				: recordingConfiguration.ElectrolyteType.GetDescription();
			// The calibration size and concentration are read only for calibration recordings, so
			// they may be null otherwise; other types store 0 for both.
			recording.CalibrationParticleDiameter_nm = recordingConfiguration.RecordingType == RecordingType.Calibration
				? recordingConfiguration.CalibrationParticleSize_nm!.Value
				: 0;
			recording.CalibrationRawConcentration_pPerMl = recordingConfiguration.RecordingType == RecordingType.Calibration
				? recordingConfiguration.CalibrationParticleConcentration_pPerMl!.Value
				: 0;

			// The event is added after every field is set, so handlers see the edited values.
			recording.AddDomainEvent(new DomainEvents.Projects.ProjectItemEditedEvent(new ProjectItemHandle(typeof(Recording), recording.Id)));
		}

		public void Visit(Measurement measurement) => throw new ArgumentException("Edit operation not supported for measurements");
		public void Visit(CalibratedMeasurement calibratedMeasurement) => throw new ArgumentException("Edit operation not supported for calibrated measurements");
		public void Visit(MeasurementSubset measurementSubset) => throw new ArgumentException("Edit operation not supported for measurement subsets");
	}
}
