/*
 * Names three storage targets; default(StorageTargetType) is Local.
 */
namespace PelriFen.Core.Service.Utils
{
    public enum StorageTargetType
    {
        Local,
        Roaming,
        Temp
    }
}
