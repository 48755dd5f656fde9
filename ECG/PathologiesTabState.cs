/*
 * Declares an assembly-internal enumeration with four members.
 */
namespace ECG
{
    internal enum PathologiesTabState
    {
        /// <summary>
        /// Implicit values run 0 to 3 in this order, so default is View.
        /// </summary>
        View, Selected, Edit, AddNew
    }
}
