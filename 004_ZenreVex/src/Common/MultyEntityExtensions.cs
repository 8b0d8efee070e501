using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Entity lookups by id in the registered repositories.
    /// </summary>
    public static class MultyEntityExtensions
    {
        /// <summary>
        /// Null when there is no repository of T or no entity with this id.
        /// </summary>
        public static T GetEntity<T>(this int id) where T : MultiEntity
        {
            return Workflow.Get<Repository<T>>()?.GetById(id);
        }

        public static T GetEntityOrThrow<T>(this int id) where T : MultiEntity
        {
            var entity = id.GetEntity<T>();
            if (entity == null)
                throw new InvalidOperationException($"{typeof(T).Name} with id {id} not found");
            return entity;
        }

        public static bool IsValidEntityId<T>(this int id) where T : MultiEntity
        {
            return id.GetEntity<T>() != null;
        }

        /// <summary>
        /// Stores the entity in the registered repository of its type, and gives it back.
        /// </summary>
        public static T SaveEntity<T>(this T entity) where T : MultiEntity
        {
            Workflow.GetOrThrow<Repository<T>>().Save(entity);
            return entity;
        }

        /// <summary>
        /// The filters of these ids that exist, in order.
        /// </summary>
        public static IEnumerable<Filter> GetEntities(this IEnumerable<int> ids)
        {
            return ids.Select(x => x.GetEntity<Filter>()).Where(x => x != null);
        }

        /// <summary>
        /// The name of the entity's file in its type's folder: its id and the type's extension,
        /// e.g. "12.filtergroup".
        /// </summary>
        public static string GetFileName<T>(this T entity) where T : MultiEntity
        {
            return entity.Id + PathsProvider.GetExtension<T>();
        }

        /// <summary>
        /// Where the repository keeps the entity: its id and the type's extension (the locked one
        /// for a locked entity) in its type's folder.
        /// </summary>
        public static string GetFilePath<T>(this T entity) where T : MultiEntity
        {
            return System.IO.Path.Combine(PathsProvider.GetAbsoluteDir<T>(), entity.Id + (entity.IsLocked ? PathsProvider.GetExtensionLocked<T>() : PathsProvider.GetExtension<T>()));
        }

        public static Filter GetFilter(this int id)
        {
            return id.GetEntityOrThrow<Filter>();
        }
    }
}
