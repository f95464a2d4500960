namespace Torrador.Healthcare.Spark.Entities
{
    using System.Data.Entity;

    public class ChangeTrack<TContext> where TContext : DbContext
    {
        public ChangeTrack(TContext context) { }
        public void GetChanges() { }
    }
}
