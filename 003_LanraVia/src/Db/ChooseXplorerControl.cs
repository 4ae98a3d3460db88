namespace LanraVia.Db
{
    public static class ChooseXplorerControl
    {
        /// <summary>
        /// What changed last in the explorer's list.
        /// </summary>
        public static ChangeTable controlChangedType;
    }
}
