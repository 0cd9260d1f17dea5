/*
 * Builds a Blockade entity from a BlockadeCommon, given either raw ids or a Recording.
 */
using WellaRia.Entities.Recordings;
using WelraVel.Blockade;

namespace WellaRia.Services.TraceAnalysis;

public interface IBlockadeFactory
{
	Blockade Create(ulong id, long recordingId, BlockadeCommon blockade);
	Blockade Create(Recording recording, BlockadeCommon blockade);
}
