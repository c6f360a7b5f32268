namespace torlaNia
{
    /// <summary>
    /// Plain holder with no validation: Parameter stays null and Mode keeps ApplicationMode's
    /// default value until each is set, independently of the other.
    /// </summary>
    public class LastAvtiveMode
    {
        /// <summary>
        /// The selector has this parameter, like:"GoPage",  etc
        /// </summary>
        private string parameter;
        public string Parameter
        {
            get
            {
                return this.parameter;
            }
            set
            {
                this.parameter = value;
            }
        }

        /// <summary>
        /// The application mode
        /// </summary>
        private ApplicationMode mode;
        public ApplicationMode Mode
        {
            get
            {
                return this.mode;
            }
            set
            {
                this.mode = value;
            }
        }
    }
}
