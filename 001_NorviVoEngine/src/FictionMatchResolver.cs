namespace NorviVo.Engine
{
    /// <summary>
    /// Resolves the «…» tags whose first part hashes to m_type.
    /// </summary>
    public abstract class FictionMatchResolver
    {
        protected int m_type;


        public int type => m_type;


        /// <summary>
        /// parameters[0] is the whole tag, then its parts split on '|': «name|2» gives
        /// { "«name|2»", "name", "2" }.
        /// </summary>
        public abstract string Resolve(string[] parameters);
    }
}
