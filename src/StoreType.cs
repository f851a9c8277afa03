public enum StoreType
{
    ChinaStore,
    GooglePlay,
    iOS
}
