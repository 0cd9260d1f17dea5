/*
 * Abstracts turning a BlockadeDetection into a BlockadeCommon.
 */
namespace WelraVel.Blockade
{
    public interface IBlockadeFactory
    {
        BlockadeCommon CreateBlockade(BlockadeDetection blockadeDetection);
    }
}
