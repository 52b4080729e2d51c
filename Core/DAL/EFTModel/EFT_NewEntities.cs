/*
 * The context maps one DbSet per entity class and reads its connection only when nothing has
 * configured it yet. OnModelCreating renames every discovered table and column after the class or
 * property name in lower case. This replaces the convention that would name each table after its
 * DbSet property.
 */
using System.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Core.DAL.EFTModel
{
    /// <summary>
    /// The EFT database, on PostgreSQL, from the "EFT_NewEntities" connection string of the
    /// program's config. Tables and columns are named as the classes and properties, in lower
    /// case (db/schema.sql).
    /// </summary>
    public class EFT_NewEntities : DbContext
    {
        public DbSet<EFTSetting> EFTSettings { get; set; }
        public DbSet<BankAccount> BankAccounts { get; set; }
        public DbSet<Bank> Banks { get; set; }
        public DbSet<Branch> Branches { get; set; }
        public DbSet<EdrIn> EdrIns { get; set; }
        public DbSet<EdrOut> EdrOuts { get; set; }
        public DbSet<EdrOutExtra> EdrOutExtras { get; set; }
        public DbSet<ReqResponse> ReqResponses { get; set; }
        public DbSet<IncomingMessage> IncomingMessages { get; set; }
        public DbSet<SettResponse> SettResponses { get; set; }
        public DbSet<SettEvent> SettEvents { get; set; }
        public DbSet<BankAccountBalance> BankAccountBalances { get; set; }
        public DbSet<BankAccountEntry> BankAccountEntries { get; set; }
        public DbSet<BankAccountBalance052> BankAccountBalance052s { get; set; }
        public DbSet<Sm> Sms { get; set; }
        public DbSet<AccountMobile> AccountMobiles { get; set; }
        public DbSet<ReturnReason> ReturnReasons { get; set; }
        public DbSet<AckNak> AckNaks { get; set; }
        public DbSet<ScheduledTask> ScheduledTasks { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // When options are already configured, the config file is not read. When it is read
            // and no entry has that name, the lookup yields null and reading .ConnectionString
            // throws.
            if (!optionsBuilder.IsConfigured)
                optionsBuilder.UseNpgsql(ConfigurationManager.ConnectionStrings["EFT_NewEntities"].ConnectionString);
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                // The table follows the class name, not the DbSet name: Sm maps to sm, not sms,
                // and BankAccountBalance052 maps to bankaccountbalance052.
                entity.SetTableName(entity.ClrType.Name.ToLowerInvariant());
                foreach (var property in entity.GetProperties())
                    property.SetColumnName(property.Name.ToLowerInvariant());
            }
        }
    }
}
