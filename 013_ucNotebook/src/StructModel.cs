namespace ucNotebook
{
    public class StructModel
    {
        /// <summary>
        /// One in-parameter of a WMI method call: its name (DataType) and value.
        /// </summary>
        public class WMI_ARGS
        {
            public string DataType;
            public object value;
        }
    }
}
