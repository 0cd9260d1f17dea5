/*
 * Deletes recordings, measurements, calibrated measurements and measurement subsets through the
 * shared unit of work, picking the steps per entity type through the visitor methods. Recordings
 * and calibrated measurements are removed with DirectDelete after their deletion events are passed
 * to BeginTransaction. Measurements and subsets instead get the event attached to the entity and
 * go through the repository's normal remove or delete. Callers can ask ProjectItemSupported first,
 * which refuses recordings used by measurements and measurements that have calibrated
 * measurements.
 */
using System;
using System.Linq;
using Domain.Services.DomainEvents;
using GUI.ViewModels.DialogWindows;
using WellaRia.DomainEvents.Measurements;
using WellaRia.DomainEvents.Projects;
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Services.Projects;
using WellaRia.Services.Repositories;
using WellaRia.ValueObjects;

namespace WellaRia.Services.ProjectItem
{
	public class DeleteProjectItemOperation : IProjectItemOperationVisitor
	{
		IUnitOfWork _unitOfWork;
		public DeleteProjectItemOperation(WellaRia.Services.Repositories.IUnitOfWork uow)
		{
			_unitOfWork = uow;
		}

		public void Visit(Recording recording)
		{
			// The same check as in ProjectItemSupported is repeated here, so calling Visit
			// directly still cannot remove a recording that a measurement uses.
			bool flag = _unitOfWork.MeasurementRepository.GetAllWithChildRecording(recording).Any<Measurement>();
			if (flag)
			{
				throw new InvalidOperationException("Cannot delete a Recording while it is associated with a Measurement");
			}
			// The deletion event is handed to BeginTransaction before DirectDelete runs; its
			// parent handle is null because a recording is a top-level item.
			_unitOfWork.BeginTransaction([new DomainEvents.Projects.ProjectItemDeletedEvent(new ProjectItemHandle(typeof(Recording), recording.Id), null)]);
			_unitOfWork.RecordingRepository.DirectDelete(recording);
		}

		public void Visit(Measurement measurement)
		{
			_unitOfWork.MeasurementRepository.GetMeasurementCardinality(measurement);
			// No check for calibrated measurements happens here; ProjectItemSupported is where
			// measurements with calibrated measurements are refused.
			measurement.AddDomainEvent(new DomainEvents.Projects.ProjectItemDeletedEvent(new ProjectItemHandle(typeof(Measurement), measurement.Id), null));
			_unitOfWork.MeasurementRepository.RemoveMeasurement(measurement);
		}

		public void Visit(CalibratedMeasurement calibratedMeasurement)
		{
			// The sample measurement is looked up so the extra CalibratedMeasurementDeletedEvent
			// can tell listeners which measurement the deleted calibration belonged to.
			Measurement measurement = _unitOfWork.MeasurementRepository.GetSampleMeasurementFromCalibratedMeasurement(calibratedMeasurement);
			ProjectItemHandle sampleMeasurementHandle = new ProjectItemHandle(typeof(Measurement), measurement.Id);
			ProjectItemHandle calibratedMeasurementHandle = new ProjectItemHandle(typeof(CalibratedMeasurement), calibratedMeasurement.Id);

			var calibratedMeasurementDeletedEvent = new ProjectItemDeletedEvent(calibratedMeasurementHandle, null);
			var deletedSampleMeasurementEvent = new CalibratedMeasurementDeletedEvent(calibratedMeasurementHandle, sampleMeasurementHandle);

			// Each subset event uses the calibrated measurement as its parent handle; with two
			// subsets, BeginTransaction receives four events: both subset events, the calibrated
			// measurement's own deletion, then its link to the sample.
			var measurementSubsetDeletedEvents = _unitOfWork.MeasurementSubsetRepository.GetAllFromCalibratedMeasurement(calibratedMeasurement)
				.Select(measurementSubset => new ProjectItemDeletedEvent(new ProjectItemHandle(typeof(MeasurementSubset), measurementSubset.Id), calibratedMeasurementHandle))
				.ToList();

			_unitOfWork.BeginTransaction([.. measurementSubsetDeletedEvents, calibratedMeasurementDeletedEvent, deletedSampleMeasurementEvent]);
			_unitOfWork.CalibratedMeasurementRepository.DirectDelete(calibratedMeasurement);
		}

		public void Visit(MeasurementSubset measurementSubset)
		{
			measurementSubset.AddDomainEvent(new DomainEvents.Projects.ProjectItemDeletedEvent(new ProjectItemHandle(typeof(MeasurementSubset), measurementSubset.Id), null));
			_unitOfWork.MeasurementSubsetRepository.Delete(measurementSubset);
		}

		/// <summary>
		/// Any type not matched below, such as calibrated measurements and subsets, is always
		/// allowed.
		/// </summary>
		public bool ProjectItemSupported(IProjectItem projectItem)
		{
			switch (projectItem)
			{
				case Recording recording:
					// Don't allow removal of Recordings that have child Measurements.
					if (_unitOfWork.MeasurementRepository.GetAllWithChildRecording(recording).Any())
					{
						return false;
					}
					return true;
				case Measurement measurement:
					// Don't allow removal of Measurements that have child CalibratedMeasurements.
					if (_unitOfWork.CalibratedMeasurementRepository.GetAllFromMeasurement(measurement).Any())
					{
						return false;
					}
					return true;
				default:
					return true;
			}
		}
	}
}
