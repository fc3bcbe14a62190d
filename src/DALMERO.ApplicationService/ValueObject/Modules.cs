namespace DALMERO.ApplicationService.ValueObject
{
    /// <summary>
    /// 模块类型（网关的 type）
    /// </summary>
    public enum Modules
    {
        /// <summary>
        /// Values follow declaration order, so inserting a member shifts the value of every later
        /// one.
        /// </summary>
        ModuleAPI,
        SystemAPI,
        MenuAPI
    }
}
