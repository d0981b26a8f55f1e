public enum ELimitDays
{
}
