/*
 * Picks particular calibration recordings from a list, using filter expressions supplied by the
 * query expression service. Each Try method first requires that all recordings are of the
 * Calibration type and share one device type, and throws ArgumentException otherwise. V1p1 is the
 * first recording that matches its filter after sorting by absolute bias, largest first. V2p1,
 * V3p1 and V1p2 are found relative to that V1p1, with an Exoid filter when the device type is
 * exactly "Exoid" and a Pulsoid filter for any other value.
 */
using System;  
using System.Collections.Generic;  
using System.Linq;  
using WellaRia.Services.Projects;  
using WellaRia.Services.Widgets;  
using IdsInfrastructure.Services.Repositories.QueryServices;  
using Microsoft.Extensions.Logging;  
using WellaRia.DomainEvents.Measurements;  
using WellaRia.DomainEvents.Recordings;  
using WellaRia.Entities.Measurements;  
using WellaRia.Entities.Recordings;  
using WellaRia.Services.ProjectItem;  
using WellaRia.Services.Recordings;  
using WellaRia.Other.Widgets;
using System.Diagnostics.CodeAnalysis;

  
namespace WellaRia.Services.Recordings;  
  
public class SAndZRecordingService : ISAndZRecordingService  
{  
    private IQueryExpressionService? _queryExpressionService;

    public SAndZRecordingService(IQueryExpressionService queryExpressionService)
    {
        this._queryExpressionService = queryExpressionService;
    }

    private void _assertRecordingsAreCalibrationRecordings(List<Recording> recordings)
    {
        // All() is true for an empty list, so an empty list passes this check.
        if (!recordings.All(r => r.RecordingType == RecordingType.Calibration))
        {
            throw new ArgumentException("All recordings must be of type Calibration.");
        }
    }

    private void _assertRecordingsAreFromSameDeviceType(List<Recording> recordings)
    {
        // First() runs only inside the lambda, so an empty list never calls it and passes. Every
        // element is compared with the first one's device type.
        if (!recordings.All(r => r.DeviceType == recordings.First().DeviceType))
        {
            throw new ArgumentException("All recordings must be from the same device type.");
        }
    }

    public bool TryGetV1p1FromRecordings(List<Recording> calibrationRecordings, [NotNullWhen(true)] out Recording? v1p1)
    {
        _assertRecordingsAreCalibrationRecordings(calibrationRecordings);
        _assertRecordingsAreFromSameDeviceType(calibrationRecordings);

        // The expression is compiled into a delegate on every call, because it is not cached.
        Func<Recording, bool> v1p1Func = _queryExpressionService!.CreateZetaP1FilterExpression().Compile();

        // Sorted by absolute bias, biases -0.5, 0.3 and 0.2 come out as -0.5, 0.3, 0.2, and the
        // first one the filter accepts is returned. The sort is stable, so tied magnitudes keep
        // their input order. An empty list or no match gives null and false.
        v1p1 = calibrationRecordings.OrderByDescending(r => Math.Abs(r.RecordingBias)).FirstOrDefault(v1p1Func);
        return v1p1 != null;
    }

    public bool TryGetV2p1FromRecordings(List<Recording> recordings, [NotNullWhen(true)] out Recording? v2p1)
    {

        _assertRecordingsAreCalibrationRecordings(recordings);
        _assertRecordingsAreFromSameDeviceType(recordings);
        v2p1 = null;
        // Null only for an empty list, and in that case the V1p1 lookup below already returns
        // false.
        var deviceType = recordings.FirstOrDefault()?.DeviceType;
        // Finding V1p1 runs both checks again on the same list. Without a V1p1 no relative filter
        // can be built, so the method returns false with the out value left null.
        if (!this.TryGetV1p1FromRecordings(recordings, out Recording? v1p1))
        {
            return false;
        }

        // The comparison is ordinal and case-sensitive, so "exoid" or any other device type uses
        // the Pulsoid filter.
        var  v2p1Func = deviceType == "Exoid" ? _queryExpressionService!.CreateExoidZetaV2P1FilterExpression(v1p1).Compile() : _queryExpressionService!.CreatePulsoidZetaV2P1FilterExpression(v1p1).Compile();
        
        // Searches in the input order, not the bias order used for V1p1.
        v2p1 = recordings.FirstOrDefault(v2p1Func);
        return v2p1 != null;
    }
    
    public bool TryGetV3p1FromRecordings(List<Recording> recordings, [NotNullWhen(true)] out Recording? v3p1)
    {
        
        _assertRecordingsAreCalibrationRecordings(recordings);
        _assertRecordingsAreFromSameDeviceType(recordings);
        v3p1 = null;
        var deviceType = recordings.FirstOrDefault()?.DeviceType;
        if (!this.TryGetV1p1FromRecordings(recordings, out Recording? v1p1))
        {
            return false;
        }

        // Same device-type selection as for V2p1, with the V3p1 filters built from V1p1.
        var v3p1Func = deviceType == "Exoid" ? _queryExpressionService!.CreateExoidZetaV3P1FilterExpression(v1p1).Compile() : _queryExpressionService!.CreatePulsoidZetaV3P1FilterExpression(v1p1).Compile();
        
        v3p1 = recordings.FirstOrDefault(v3p1Func);
        return v3p1 != null;
    }

      public bool TryGetV1p2FromRecordings(List<Recording> recordings, [NotNullWhen(true)] out Recording? v1p2)
    {

        _assertRecordingsAreCalibrationRecordings(recordings);
        _assertRecordingsAreFromSameDeviceType(recordings);
        v1p2 = null;
        var deviceType = recordings.FirstOrDefault()?.DeviceType;
        if (!this.TryGetV1p1FromRecordings(recordings, out Recording? v1p1))
        {
            return false;
        }
        // Same device-type selection, with the V1p2 filters built from V1p1.
        var v1p2Func = deviceType == "Exoid" ? _queryExpressionService!.CreateExoidZetaV1P2FilterExpression(v1p1).Compile() : _queryExpressionService!.CreatePulsoidV1P2FilterExpression(v1p1).Compile();
        
        v1p2 = recordings.FirstOrDefault(v1p2Func);
        return v1p2 != null;
    }
}
