/*
 * Finds the recording for one voltage and pressure combination (v1p1, v1p2, v2p1 or v3p1) in a
 * list. Each Try method returns true with a non-null recording only when a match is found.
 */
using WellaRia.Entities.Recordings;
using System.Diagnostics.CodeAnalysis;

namespace WellaRia.Services.Recordings;

public interface ISAndZRecordingService
{
	bool TryGetV1p1FromRecordings(List<Recording> calibrationRecordings, [NotNullWhen(true)] out Recording? v1p1);
	bool TryGetV1p2FromRecordings(List<Recording> recordings, [NotNullWhen(true)] out Recording? v1p2);
	bool TryGetV2p1FromRecordings(List<Recording> recordings, [NotNullWhen(true)] out Recording? v2p1);
	bool TryGetV3p1FromRecordings(List<Recording> recordings, [NotNullWhen(true)] out Recording? v3p1);
}
