using System;

namespace RegistryUtils
{
    /// <summary>
    /// Each value equals its Winreg.h REG_NOTIFY_CHANGE_* constant, so combining flags gives the
    /// native filter value directly. For example, Key | Value gives 5, which watches subkeys and
    /// values.
    /// </summary>
    [FlagsAttribute]
    public enum RegChangeNotifyFilters : int
    {
        /// <summary>
        /// (Winreg.h: REG_NOTIFY_CHANGE_NAME)
        /// Notify the caller if a subkey is added or deleted.
        /// </summary>
        Key = 1,
        /// <summary>
        /// (Winreg.h: REG_NOTIFY_CHANGE_ATTRIBUTES)
        /// Notify the caller of changes to the attributes of the key,
        /// such as the security descriptor information.
        /// </summary>
        Attribute = 2,
        /// <summary>
        /// (Winreg.h: REG_NOTIFY_CHANGE_LAST_SET)
        /// Notify the caller of changes to a value of the key. This can
        /// include adding or deleting a value, or changing an existing value.
        /// </summary>
        Value = 4,
        /// <summary>
        /// (Winreg.h: REG_NOTIFY_CHANGE_SECURITY)
        /// Notify the caller of changes to the security descriptor of the key.
        /// </summary>
        Security = 8,
    }
}
