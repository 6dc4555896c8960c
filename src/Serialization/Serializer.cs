namespace StampaDesigner.Serialization
{
    public abstract class Serializer
    {
        public abstract Style Style { get; }

        public abstract object Serialize(Stampa.ReportDocument document);

        /// <summary>
        /// By default the reduced flag is ignored and the one-argument overload's result is
        /// returned unchanged.
        /// </summary>
        public virtual object Serialize(Stampa.ReportDocument document, bool reduced)
        {
            return Serialize(document);
        }
    }
}
