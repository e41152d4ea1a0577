namespace DALTETEC
{
    // Names of the global parameters the DALTETEC character runtime reads.
    public static class Cordy
    {
        public static class ParamName
        {
            public const string TimePerCategory = "TimePerCategory";
        }
    }
}
