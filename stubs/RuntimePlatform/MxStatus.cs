// Stand-in for the runtime platform's status of a read or write (MxStatus) and its categories.
namespace ArchestrA.Core
{
    public enum MxStatusCategory
    {
        MxCategoryNotInitialized = 0,
        MxCategoryOperational = 1,
        MxCategoryFuture = 2,
    }

    public struct MxStatus
    {
        public MxStatusCategory Category;
    }
}
