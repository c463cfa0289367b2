/*
 * Interface exposing ForceBuild and a check on whether a given tk2dSpriteCollectionData is used.
 */
namespace tk2dRuntime
{
    public interface ISpriteCollectionForceBuild
    {
        void ForceBuild();
        bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
    }
}
