/*
 * Wraps a BlockadeDetection in a new BlockadeCommon, which copies its state sequences at that
 * moment.
 */
namespace WelraVel.Blockade
{
    public class BlockadeFactory : IBlockadeFactory
    {
        public BlockadeCommon CreateBlockade(BlockadeDetection blockadeDetection)
        {
            return new BlockadeCommon(blockadeDetection);
        }
    }
}
