/*
 * Maps each of the four project item types to its display name, reading a name property, or
 * calling GetDisplayName for recordings; any other type throws ArgumentException.
 */
using System;
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;

namespace WellaRia.Services.ProjectItem
{
	public class ProjectItemNameService : IProjectItemNameService
	{
		public string ResolveItemName(IProjectItem projectItem)
		{
			return projectItem switch
			{
				Measurement measurement => measurement.MeasurementName,
				Recording recording => recording.GetDisplayName(),
				MeasurementSubset measurementSubset => measurementSubset.MeasurementSubsetName,
				CalibratedMeasurement calibratedMeasurement => calibratedMeasurement.Name,
				_ => throw new ArgumentException("Unknown project item type"),
			};
		}
	}
}
