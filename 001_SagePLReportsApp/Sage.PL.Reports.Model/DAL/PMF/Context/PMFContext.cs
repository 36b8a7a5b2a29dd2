/*
 * Maps the panel's entity classes onto the MF tables of one firm database so that EF can query and
 * save them. Conventions set first give each property a default column name, precision and length.
 * Each entity block then names its table, overrides single columns, declares relations by foreign
 * key and ignores in-memory members. With initialization off, a member added to an entity needs
 * either a column in those tables or an Ignore here.
 */
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using Sage.PL.Reports.Model.Bom;
using Sage.PL.Reports.Model.DataLayer.Job;
using Sage.PL.Reports.Model.Documentation;
using Sage.PL.Reports.Model.ErpObjects;
using Sage.PL.Reports.Model.Notes;
using Sage.PL.Reports.Model.Operations;
using Sage.PL.Reports.Model.Order;
using Sage.PL.Reports.Model.ProductionSettings;
using Sage.PL.Reports.Model.Settings;
using Sage.PL.Reports.Model.Template;
using Sage.PL.Reports.Model.User;
using Sage.PL.Reports.Model.WorkerPermissions;
using InventoryDocument = Sage.PL.Reports.Model.InventoryDocument;
using Machine = Sage.PL.Reports.Model.Machine;
using MachineCenter = Sage.PL.Reports.Model.MachineCenter;
using Site = Sage.PL.Reports.Model.Site;

namespace Sage.PL.Reports.DAL.PMF.Context
{
    /// <summary>
    /// The panel's view of one firm database: the MF tables that the module's scripts create
    /// (Resources/Tables, Resources/Views), mapped column by column. It never creates or changes
    /// the schema itself.
    /// </summary>
    public class PMFContext : DbContext
    {
        static PMFContext()
        {
            // Passing null turns off the initializer for this context type, so EF neither creates
            // the database nor checks the model against it. A property mapped to a missing column
            // fails only when a query or save runs.
            System.Data.Entity.Database.SetInitializer<PMFContext>(null);
        }

        public PMFContext(string nameOrConnectionString)
            : base(nameOrConnectionString)
        {
        }

        /// <summary>
        /// With contextOwnsConnection true, disposing the context also disposes the connection;
        /// with false, the caller keeps ownership.
        /// </summary>
        public PMFContext(DbConnection existingConnection, bool contextOwnsConnection)
            : base(existingConnection, contextOwnsConnection)
        {
        }

        public DbSet<Order> Orders { get; set; }
        public DbSet<OrderOperation> OrderOperations { get; set; }
        public DbSet<Operation> Operations { get; set; }
        public DbSet<OrderAdditionalField> OrderAdditionalFields { get; set; }
        public DbSet<AdditionalField> AdditionalFields { get; set; }
        public DbSet<Receipt> Receipts { get; set; }
        public DbSet<BomItem> BomItems { get; set; }
        public DbSet<TrashItem> Trashes { get; set; }
        public DbSet<InventoryDocument> InventoryDocuments { get; set; }
        public DbSet<DeliveryRwRelation> DeliveryRwRelations { get; set; }
        public DbSet<DeliveryPwRelation> DeliveryPwRelations { get; set; }
        public DbSet<ProductsView> ProductsView { get; set; }
        public DbSet<PlannedJob> PlannedJobs { get; set; }
        public DbSet<StartedJob> StartedJobs { get; set; }
        public DbSet<FinishedJob> FinishedJobs { get; set; }
        public DbSet<Machine> Machines { get; set; }
        public DbSet<MachineCenter> MachineCenters { get; set; }
        public DbSet<Site> Sites { get; set; }
        public DbSet<User> Workers { get; set; }
        public DbSet<WorkerPermissions> WorkerPermissions { get; set; }
        public DbSet<WorkerNote> WorkerNotes { get; set; }
        public DbSet<NotesOperation> NotesOperations { get; set; }
        public DbSet<ProductLabel> ProductLabels { get; set; }
        public DbSet<PanelSettings> PanelSettings { get; set; }
        public DbSet<ProductionSetting> ProductionSettings { get; set; }
        public DbSet<OrderAttachment> OrderAttachments { get; set; }
        public DbSet<OperationAttachment> OperationAttachments { get; set; }
        public DbSet<ReceiptAttachment> ReceiptAttachments { get; set; }
        public DbSet<SysUserLock> SysUserLocks { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Every ToTable below without a schema of its own lands in MF, so Order maps to
            // MF.ProductionOrder.
            modelBuilder.HasDefaultSchema("MF");
            // The scripts' foreign keys do not cascade.
            modelBuilder.Conventions.Remove<OneToManyCascadeDeleteConvention>();
            // Configure (or ignore) only this assembly's types: EF loads every type of their
            // assemblies, and Common's WPF types do not load without WPF (tests under Mono).
            modelBuilder.Ignore<DocumentBase>();
            // Ignored types are left out of the model, so no entity or complex type is built for
            // them.
            modelBuilder.Ignore<DeliveryRelation>();

            // Column defaults of the scripts: a property "XxxId" is column "XxxID", decimals are
            // decimal(18,4), texts nvarchar(255).
            modelBuilder.Properties().Where(p => p.Name.EndsWith("Id"))
                .Configure(c => c.HasColumnName(c.ClrPropertyInfo.Name.Substring(0, c.ClrPropertyInfo.Name.Length - 2) + "ID"));
            // The renaming above matches only the exact ending "Id": DestSiteId becomes
            // DestSiteID, while OrderID already ends in "ID" and keeps its name.
            modelBuilder.Properties<decimal>().Configure(c => c.HasPrecision(18, 4));
            modelBuilder.Properties<string>().Configure(c => c.HasMaxLength(255));

            // Explicit HasColumnName calls win over the Id convention: OrderType reads column
            // OrderTypeID and OrderStatus reads column Status.
            var order = modelBuilder.Entity<Order>().ToTable("ProductionOrder");
            order.Property(o => o.DocNumber).IsRequired().HasMaxLength(50);
            order.Property(o => o.OrderType).HasColumnName("OrderTypeID");
            order.Property(o => o.OrderStatus).HasColumnName("Status");
            order.Property(o => o.ItemUoM).HasMaxLength(20);
            order.Property(o => o.Comments).IsMaxLength();
            // This relation is required: ItemID must point to an existing ProductsView row. EF
            // includes the navigation with an inner join, so an order whose product row is missing
            // drops out of such queries.
            order.HasRequired(o => o.ProductView).WithMany().HasForeignKey(o => o.ItemID);
            // The relation is optional, so an order with no receipt keeps Receipt null.
            order.HasOptional(o => o.Receipt).WithMany().HasForeignKey(o => o.ReceiptID);
            // Operations belong to one order through OrderID, and OrderOperation.Order is the
            // inverse of this collection.
            order.HasMany(o => o.OrderOperations).WithRequired(p => p.Order).HasForeignKey(p => p.OrderID);
            // WithRequired() has no lambda, so the field rows have no navigation back to the
            // order, only the OrderID key.
            order.HasMany(o => o.AdditionalFields).WithRequired().HasForeignKey(f => f.OrderID);
            // Ignored members get no column and EF neither reads nor writes them. BomItems is not
            // filled by loading an order, so BOM lines are queried through the BomItems set by
            // OrderID.
            order.Ignore(o => o.SelectedSite);
            order.Ignore(o => o.OperationHistory);
            order.Ignore(o => o.BomItems);

            var orderOperation = modelBuilder.Entity<OrderOperation>().ToTable("ProductionOrderOperation");
            orderOperation.Property(p => p.LineComment).IsMaxLength();
            orderOperation.HasRequired(p => p.Operation).WithMany().HasForeignKey(p => p.OperationId);
            orderOperation.HasOptional(p => p.Machine).WithMany().HasForeignKey(p => p.MachineID);

            var operation = modelBuilder.Entity<Operation>().ToTable("ProductionOperation");
            // Property and column names differ here: OperationName is column Name and
            // OperationCode is column Code.
            operation.Property(p => p.OperationName).HasColumnName("Name");
            operation.Property(p => p.OperationCode).HasColumnName("Code").HasMaxLength(50);

            var orderField = modelBuilder.Entity<OrderAdditionalField>().ToTable("ProductionOrderAdditionalFields");
            orderField.Property(f => f.Value).IsMaxLength();
            orderField.HasRequired(f => f.AdditionalField).WithMany().HasForeignKey(f => f.AdditionalFieldID);
            modelBuilder.Entity<AdditionalField>().ToTable("ProductionAdditionalFields")
                .Property(f => f.Caption).IsRequired();
            modelBuilder.Entity<Receipt>().ToTable("ProductionReceipt");

            var bomItem = modelBuilder.Entity<BomItem>().ToTable("ProductionOrderBOM");
            bomItem.Property(b => b.ChildOrderDocNumber).HasMaxLength(50);
            bomItem.Property(b => b.Comments).IsMaxLength();
            // Both relations are optional, so a BOM line with no product or no operation still
            // loads, with Product or Operation null.
            bomItem.HasOptional(b => b.Product).WithMany().HasForeignKey(b => b.ItemID);
            bomItem.HasOptional(b => b.Operation).WithMany().HasForeignKey(b => b.OrderOperationID);
            // The members ignored from here on are the screens' working state. They have no
            // columns, so nothing set on them is saved.
            bomItem.Ignore(b => b.LP);
            bomItem.Ignore(b => b.BomItemState);
            bomItem.Ignore(b => b.IsSelected);
            bomItem.Ignore(b => b.QuantityToRelease);
            bomItem.Ignore(b => b.QtyToCorrection);
            bomItem.Ignore(b => b.SelectedInventory);
            bomItem.Ignore(b => b.InventoryStates);
            bomItem.Ignore(b => b.Deliveries);
            bomItem.Ignore(b => b.InventoryStatesGreaterThenZero);

            var trash = modelBuilder.Entity<TrashItem>().ToTable("ProductionOrderTrash");
            trash.Property(t => t.ItemUoM).HasMaxLength(20);
            // Unlike a BOM line, a waste row requires its product through ItemID.
            trash.HasRequired(t => t.Product).WithMany().HasForeignKey(t => t.ItemID);
            // TrashIncomeQuantity has no column and starts at 0 on each load.
            trash.Ignore(t => t.TrashIncomeQuantity);

            modelBuilder.Entity<InventoryDocument>().ToTable("ProductionInventoryDoc")
                .Property(d => d.DocType).IsRequired().HasMaxLength(10);
            modelBuilder.Entity<DeliveryRwRelation>().ToTable("ProductionDeliveryRwRelation")
                .Property(r => r.DeliveryCode).IsRequired().HasMaxLength(50);
            modelBuilder.Entity<DeliveryPwRelation>().ToTable("ProductionDeliveryPwRelation")
                .Property(r => r.DeliveryCode).IsRequired().HasMaxLength(50);

            // The key is HMID, and with DatabaseGeneratedOption.None EF sends the HMID set on the
            // object instead of expecting the database to generate one.
            var product = modelBuilder.Entity<ProductsView>().ToTable("ProductsView").HasKey(p => p.HMID);
            product.Property(p => p.HMID).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
            product.Property(p => p.ItemCode).HasMaxLength(50);
            product.Property(p => p.UoM).HasMaxLength(20);
            product.Property(p => p.UoMAdd1).HasMaxLength(20);
            product.Property(p => p.UoMAdd2).HasMaxLength(20);
            product.Property(p => p.UoMDef).HasMaxLength(20);

            var plannedJob = modelBuilder.Entity<PlannedJob>().ToTable("ProductionOrderPlannedJob");
            // Property OperationID is column OrderOperationID, and the relation below uses it as
            // the key to OrderOperation. The Id convention would not touch it, since it ends in
            // "ID".
            plannedJob.Property(j => j.OperationID).HasColumnName("OrderOperationID");
            plannedJob.Property(j => j.JobStatus).HasColumnName("Status");
            plannedJob.HasOptional(j => j.OrderOperation).WithMany().HasForeignKey(j => j.OperationID);
            plannedJob.Ignore(j => j.StartedJob);
            plannedJob.Ignore(j => j.StateOperationInfo);
            plannedJob.Ignore(j => j.ButtonDescription);

            var startedJob = modelBuilder.Entity<StartedJob>().ToTable("ProductionOrderStartedJob");
            // A started job needs its order operation, while its planned and finished jobs are
            // optional and may stay null.
            startedJob.HasRequired(j => j.OrderOperation).WithMany().HasForeignKey(j => j.OrderOperationID);
            startedJob.HasOptional(j => j.PlannedJob).WithMany().HasForeignKey(j => j.PlannedJobID);
            startedJob.HasOptional(j => j.FinishedJob).WithMany().HasForeignKey(j => j.FinishedJobId);

            var finishedJob = modelBuilder.Entity<FinishedJob>().ToTable("ProductionOrderJob");
            finishedJob.Property(j => j.Comments).IsMaxLength();
            finishedJob.HasRequired(j => j.OrderOperation).WithMany().HasForeignKey(j => j.OrderOperationID);

            var machine = modelBuilder.Entity<Machine>().ToTable("ProductionMachine");
            machine.Property(m => m.Name).IsRequired();
            machine.HasOptional(m => m.MachineCenter).WithMany().HasForeignKey(m => m.MachineCenterID);
            modelBuilder.Entity<MachineCenter>().ToTable("ProductionMachineCenter")
                .Property(c => c.Name).IsRequired();

            // ErpSite is a complex type, so its properties are stored in the columns of the entity
            // that holds it, not in a table of their own.
            modelBuilder.ComplexType<ErpSite>();
            var site = modelBuilder.Entity<Site>().ToTable("ProductionSites");
            // Without this, EF would name the column of the nested KH.Code property KH_Code.
            site.Property(s => s.KH.Code).HasColumnName("Code").HasMaxLength(50);
            site.Ignore(s => s.IsSelected);

            var worker = modelBuilder.Entity<User>().ToTable("ProductionWorker");
            worker.Property(w => w.Code).IsRequired().HasMaxLength(50);
            worker.Ignore(w => w.WorkerPermissions);
            worker.Ignore(w => w.StartedJob);
            worker.Ignore(w => w.UserOperations);
            modelBuilder.Entity<WorkerPermissions>().ToTable("ProductionWorkerPermissions");

            modelBuilder.Entity<WorkerNote>().ToTable("ProductionNotes")
                .Property(n => n.Note).IsRequired();
            var notesOperation = modelBuilder.Entity<NotesOperation>().ToTable("ProductionNotesOperation");
            notesOperation.HasRequired(n => n.Notes).WithMany().HasForeignKey(n => n.NoteID);
            notesOperation.HasRequired(n => n.Operation).WithMany().HasForeignKey(n => n.OperationID);

            var label = modelBuilder.Entity<ProductLabel>().ToTable("ProductionProductLabel");
            label.Property(l => l.Name).IsRequired();
            label.Property(l => l.Template).IsMaxLength();
            modelBuilder.Entity<PanelSettings>().ToTable("ProductionPanelSettings");
            var setting = modelBuilder.Entity<ProductionSetting>().ToTable("ProductionSysSettings");
            // Name is limited to 100 characters, and Value is unbounded instead of the
            // 255-character default.
            setting.Property(s => s.Name).IsRequired().HasMaxLength(100);
            setting.Property(s => s.Value).IsMaxLength();

            modelBuilder.Entity<OrderAttachment>().ToTable("ProductionOrderAttachments")
                .Property(a => a.Extension).HasMaxLength(10);
            modelBuilder.Entity<OperationAttachment>().ToTable("ProductionOperationAttachments")
                .Property(a => a.Extension).HasMaxLength(10);
            modelBuilder.Entity<ReceiptAttachment>().ToTable("ProductionReceiptAttachments")
                .Property(a => a.Extension).HasMaxLength(10);

            // A lock with a null ModuleCode fails EF validation on SaveChanges.
            modelBuilder.Entity<SysUserLock>().ToTable("ProductionSysUserLock")
                .Property(l => l.ModuleCode).IsRequired().HasMaxLength(10);
        }
    }
}
