// Stand-in for WCF RIA Services' client (System.ServiceModel.DomainServices.Client) and for
// System.ServiceModel.Web.WebGetAttribute: entities with change tracking, entity sets, and a DomainContext whose
// loads and submits travel as JSON over HTTP to the service that stubs/DomainServices.Server hosts.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Windows.Interop;

namespace System.ServiceModel.Web
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class WebGetAttribute : Attribute { }
}

namespace System.ServiceModel.DomainServices.Client
{
    /// <summary>
    /// This attribute is only a marker in this stub, since Submit sends current values alone. RIA
    /// Services also sends the original values of members marked with it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class RoundtripOriginalAttribute : Attribute { }

    public sealed class DomainServiceFault { }

    public sealed class QueryResult<T> { }

    public enum EntitySetOperations { None = 0, Add = 1, Edit = 2, Remove = 4, All = Add | Edit | Remove }

    public enum EntityOperationType { None, Insert, Update, Delete }

    internal enum EntityState { Detached, Unmodified, Modified, New, Deleted }

    public abstract class Entity : INotifyPropertyChanged
    {
        internal EntityState State;
        internal EntitySet EntitySet;

        public event PropertyChangedEventHandler PropertyChanged;

        public abstract object GetIdentity();

        protected void RaisePropertyChanged(string propertyName) => this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        protected void RaiseDataMemberChanging(string propertyName)
        {
            if (this.State == EntityState.Unmodified) this.State = EntityState.Modified;
        }

        protected void RaiseDataMemberChanged(string propertyName) => this.RaisePropertyChanged(propertyName);

        protected void ValidateProperty(string propertyName, object value) =>
            Validator.ValidateProperty(value, new ValidationContext(this) { MemberName = propertyName });

        internal static IEnumerable<PropertyInfo> DataMembers(Type type) => type.GetProperties().Where(p => p.IsDefined(typeof(DataMemberAttribute)));
    }

    // The entity that the filter finds in the parent's container, unless one was set.
    public sealed class EntityRef<TEntity> where TEntity : Entity
    {
        readonly Entity parent;
        readonly Func<TEntity, bool> filter;
        TEntity entity;

        public EntityRef(Entity parent, string memberName, Func<TEntity, bool> filter)
        {
            this.parent = parent;
            this.filter = filter;
        }

        public TEntity Entity
        {
            get => this.entity ?? this.parent.EntitySet?.Container.GetEntitySet<TEntity>().FirstOrDefault(this.filter);
            set => this.entity = value;
        }
    }

    public sealed class EntityCollection<TEntity> where TEntity : Entity
    {
        readonly List<TEntity> entities = new();
        readonly Action<TEntity> attach, detach;

        /// <summary>
        /// This stub ignores parent, memberName and filter, so the collection holds only entities
        /// passed to Add. In RIA Services the collection also shows the entities of the container's
        /// set that the filter matches.
        /// </summary>
        public EntityCollection(Entity parent, string memberName, Func<TEntity, bool> filter, Action<TEntity> attachAction, Action<TEntity> detachAction)
        {
            this.attach = attachAction;
            this.detach = detachAction;
        }

        public void Add(TEntity entity)
        {
            if (this.entities.Contains(entity)) return;
            this.entities.Add(entity);
            this.attach(entity);
        }

        public void Remove(TEntity entity)
        {
            if (this.entities.Remove(entity)) this.detach(entity);
        }
    }

    // Add makes an entity new, Remove deletes it (or drops a new one), Clear forgets them all.
    public abstract class EntitySet : IEnumerable, INotifyCollectionChanged
    {
        internal readonly List<Entity> Entities = new();
        internal readonly List<Entity> Removed = new();
        internal EntityContainer Container;

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public void Add(Entity entity) => this.Attach(entity, EntityState.New);

        public void Remove(Entity entity)
        {
            var index = this.Entities.IndexOf(entity);
            this.Entities.RemoveAt(index);
            if (entity.State == EntityState.New)
            {
                entity.State = EntityState.Detached;
            }
            else
            {
                entity.State = EntityState.Deleted;
                this.Removed.Add(entity);
            }
            this.CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, entity, index));
        }

        public void Clear()
        {
            this.Entities.Clear();
            this.Removed.Clear();
            this.CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        // A loaded entity joins unmodified, unless one with its identity is here already.
        internal void Merge(Entity loaded)
        {
            if (!this.Entities.Any(e => Equals(e.GetIdentity(), loaded.GetIdentity()))) this.Attach(loaded, EntityState.Unmodified);
        }

        void Attach(Entity entity, EntityState state)
        {
            entity.EntitySet = this;
            entity.State = state;
            this.Entities.Add(entity);
            this.CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, entity, this.Entities.Count - 1));
        }

        IEnumerator IEnumerable.GetEnumerator() => this.Entities.GetEnumerator();
    }

    public sealed class EntitySet<TEntity> : EntitySet, IEnumerable<TEntity> where TEntity : Entity
    {
        public IEnumerator<TEntity> GetEnumerator() => this.Entities.Cast<TEntity>().GetEnumerator();
    }

    public abstract class EntityContainer
    {
        internal readonly Dictionary<Type, EntitySet> Sets = new();

        /// <summary>
        /// This stub ignores setOperations, so every set accepts Add and Remove. In RIA Services, a
        /// set created without an operation throws when that operation is tried.
        /// </summary>
        protected void CreateEntitySet<TEntity>(EntitySetOperations setOperations) where TEntity : Entity =>
            this.Sets[typeof(TEntity)] = new EntitySet<TEntity> { Container = this };

        public EntitySet<TEntity> GetEntitySet<TEntity>() where TEntity : Entity => (EntitySet<TEntity>)this.Sets[typeof(TEntity)];
    }

    public sealed class EntityQuery<TEntity> where TEntity : Entity
    {
        internal string QueryName;
        internal IDictionary<string, object> Parameters;
    }

    public sealed class ChangeSetEntry
    {
        public ChangeSetEntry(int id, Entity entity, EntityOperationType operation)
        {
            this.Id = id;
            this.Entity = entity;
            this.Operation = operation;
        }

        public int Id { get; }
        public Entity Entity { get; }
        public EntityOperationType Operation { get; }
    }

    public abstract class DomainClient
    {
        protected internal abstract IEnumerable<Entity> Query(string queryName, IDictionary<string, object> parameters, Type entityType);
        protected internal abstract IEnumerable<ChangeSetEntry> Submit(IEnumerable<ChangeSetEntry> changeSet);
    }

    // Queries: GET <service>/<QueryName>?<parameters>; submits: POST <service>/SubmitChanges with the change set.
    public sealed class WebDomainClient<TContract> : DomainClient where TContract : class
    {
        static readonly HttpClient Http = new();
        readonly Uri serviceUri;

        public WebDomainClient(Uri serviceUri) { this.serviceUri = serviceUri; }

        string Send(HttpMethod method, string operation, string body)
        {
            var service = this.serviceUri.IsAbsoluteUri ? this.serviceUri : new Uri(SilverlightHost.Source, this.serviceUri);
            var request = new HttpRequestMessage(method, service + "/" + operation);
            if (body != null) request.Content = new StringContent(body, Encoding.UTF8, "application/json");
            using var response = Http.Send(request);
            var answer = new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
            if (!response.IsSuccessStatusCode) throw new InvalidOperationException(answer);
            return answer;
        }

        static Entity ToEntity(JsonElement json, Type type)
        {
            var entity = (Entity)Activator.CreateInstance(type);
            foreach (var property in Entity.DataMembers(type))
                property.SetValue(entity, json.GetProperty(property.Name).Deserialize(property.PropertyType));
            return entity;
        }

        protected internal override IEnumerable<Entity> Query(string queryName, IDictionary<string, object> parameters, Type entityType)
        {
            var query = parameters == null ? "" : "?" + string.Join("&", parameters.Select(p => p.Key + "=" + Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
            return JsonSerializer.Deserialize<JsonElement[]>(this.Send(HttpMethod.Get, queryName + query, null)).Select(j => ToEntity(j, entityType)).ToList();
        }

        protected internal override IEnumerable<ChangeSetEntry> Submit(IEnumerable<ChangeSetEntry> changeSet)
        {
            var sent = changeSet.ToDictionary(c => c.Id);
            var body = JsonSerializer.Serialize(sent.Values.Select(c => new
            {
                c.Id,
                Operation = c.Operation.ToString(),
                Type = c.Entity.GetType().Name,
                Entity = Entity.DataMembers(c.Entity.GetType()).ToDictionary(p => p.Name, p => p.GetValue(c.Entity)),
            }));
            return JsonSerializer.Deserialize<JsonElement[]>(this.Send(HttpMethod.Post, "SubmitChanges", body)).Select(j =>
            {
                var entry = sent[j.GetProperty("Id").GetInt32()];
                return new ChangeSetEntry(entry.Id, ToEntity(j.GetProperty("Entity"), entry.Entity.GetType()), entry.Operation);
            }).ToList();
        }
    }

    // Load and SubmitChanges post their work to the current SynchronizationContext, or run it at once without one.
    public abstract class DomainContext
    {
        readonly DomainClient domainClient;
        EntityContainer entityContainer;

        protected DomainContext(DomainClient domainClient) { this.domainClient = domainClient; }

        public EntityContainer EntityContainer => this.entityContainer ??= this.CreateEntityContainer();

        protected abstract EntityContainer CreateEntityContainer();

        protected void ValidateMethod(string methodName, IDictionary<string, object> parameters)
        {
            foreach (var parameter in this.GetType().GetMethod(methodName).GetParameters())
                Validator.ValidateValue(parameters[parameter.Name], new ValidationContext(this) { MemberName = parameter.Name }, parameter.GetCustomAttributes<ValidationAttribute>());
        }

        protected EntityQuery<TEntity> CreateQuery<TEntity>(string queryName, IDictionary<string, object> parameters, bool hasSideEffects, bool isComposable) where TEntity : Entity =>
            new() { QueryName = queryName, Parameters = parameters };

        /// <summary>
        /// Load and SubmitChanges return nothing here and report neither completion nor errors to
        /// the caller. In RIA Services they return a LoadOperation and a SubmitOperation for that.
        /// </summary>
        public void Load<TEntity>(EntityQuery<TEntity> query) where TEntity : Entity => Post(() =>
        {
            var set = this.EntityContainer.GetEntitySet<TEntity>();
            foreach (var entity in this.domainClient.Query(query.QueryName, query.Parameters, typeof(TEntity))) set.Merge(entity);
        });

        // Sends the new, modified and removed entities, copies the stored values back and accepts the changes.
        public void SubmitChanges() => Post(() =>
        {
            // No entity is validated before sending here, unlike RIA Services, which checks the
            // pending entities when changes are submitted.
            var changes = this.EntityContainer.Sets.Values.SelectMany(s => s.Entities.Where(e => e.State is EntityState.New or EntityState.Modified).Concat(s.Removed)).ToList();
            var operations = new Dictionary<EntityState, EntityOperationType> { [EntityState.New] = EntityOperationType.Insert, [EntityState.Modified] = EntityOperationType.Update, [EntityState.Deleted] = EntityOperationType.Delete };
            foreach (var stored in this.domainClient.Submit(changes.Select((e, i) => new ChangeSetEntry(i, e, operations[e.State])).ToList()))
            {
                var entity = changes[stored.Id];
                foreach (var property in Entity.DataMembers(entity.GetType())) property.SetValue(entity, property.GetValue(stored.Entity));
                if (stored.Operation == EntityOperationType.Delete) entity.EntitySet.Removed.Remove(entity);
                entity.State = stored.Operation == EntityOperationType.Delete ? EntityState.Detached : EntityState.Unmodified;
            }
        });

        static void Post(Action work)
        {
            if (SynchronizationContext.Current is { } context) context.Post(_ => work(), null);
            else work();
        }
    }
}
