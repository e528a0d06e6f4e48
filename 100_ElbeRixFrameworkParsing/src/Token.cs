namespace ElbeRix.Framework.Parsing
{
    public class Token
    {
        public int Start { get; set; }

        public int Length { get; set; }

        /// <summary>
        /// Exclusive end: Start 4 and Length 3 give End 7, covering positions 4 to 6.
        /// </summary>
        public int End
        {
            get { return this.Start + this.Length; }
        }

        /// <summary>
        /// Gets or sets the token type.
        /// </summary>
        /// <value>
        ///   The type.
        /// </value>
        public TokenType Type { get; set; }

        public override string ToString()
        {
            return string.Format("{0} ({1}, {2})", this.Type, this.Start, this.Length);
        }
    }
}
