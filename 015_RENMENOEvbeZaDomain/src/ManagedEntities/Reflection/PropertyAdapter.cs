namespace RENMENO.EvbeZa.Domain.ManagedEntities.Reflection
{
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;


    /// <summary>
    /// Stellt die Informationen für potentiell gemappten Properties einer Quellklasse und einer Zielklasse bereit. Die Logik für eine Zuordnungsdefinition wird im PropertyAdapter-Builder definiert.
    /// </summary>
    public class PropertyAdapter<TSource, TEntity> : IPropertyAdapter<TSource, TEntity>
    {
        /// <summary>
        /// Ruft die Quellklasse (z.B. Model) der Instanz des Adapters ab
        /// </summary>
        public Type SourceType { get; private set; }

        /// <summary>
        /// Ruft die Zielklasse (z.B. Entity) der Instanz des Adapters ab.
        /// </summary>
        public Type EntityType { get; private set; }

        /// <summary>
        /// Stellt die Zuordnungen der Properties der Quellklasse auf die Properties der Zielklasse dar.
        /// </summary>
        private Dictionary<string, string> toEntityMap = new Dictionary<string, string>();

        /// <summary>
        /// Stellt die Zuordnungen der Properties der Zielklasse auf die Properties der Quellklasse dar.
        /// </summary>
        private Dictionary<string, string> fromEntityMap = new Dictionary<string, string>();

        /// <summary>
        /// Initialisiert eine neue Instanz der PropertyAdapter Klasse.
        /// </summary>
        /// <param name="propertyMap">Die Spezifikation für die verknüpften Properties.</param>
        /// <exception cref="Exception">Wenn für diesen Adapter kein Mapping definiert wurde, wird eine Exception geworfen.</exception> 
        public PropertyAdapter(IEnumerable<Tuple<System.Reflection.PropertyInfo, System.Reflection.PropertyInfo>> propertyMap)
        {
            SourceType = typeof(TSource);
            EntityType = typeof(TEntity);

            foreach (var item in propertyMap)
            {
                Add(item.Item1, item.Item2);
            }

            if (this.toEntityMap.Count == 0)
            {
                // An adapter built from an empty property map is rejected; the protected
                // constructor does not have this check.
                throw new Exception("No properties mapped!");
            }

        }

        /// <summary>
        /// The explicit property pairs are added first, so an automap entry that repeats a mapped
        /// name makes Dictionary.Add throw ArgumentException rather than InvalidOperationException.
        /// </summary>
        protected PropertyAdapter(IEnumerable<Tuple<string,string>> autoMap, IEnumerable<Tuple<System.Reflection.PropertyInfo, System.Reflection.PropertyInfo>> propertyMap)
        {
            SourceType = typeof(TSource);
            EntityType = typeof(TEntity);

            foreach (var item in propertyMap)
            {
                Add(item.Item1, item.Item2);
            }

            foreach (var item in autoMap)
            {
                string source = item.Item1;
                string entity = item.Item2;
                this.toEntityMap.Add(source, entity);

                // A trailing asterisk on the entity name is dropped only for the reverse map; for
                // example "Cable*" is stored forward as "Cable*" and reverse as "Cable".
                if (entity.EndsWith("*"))
                {
                    string path = entity.Remove(entity.Length - 1);
                    this.fromEntityMap.Add(path, source);
                }
                else
                {
                    this.fromEntityMap.Add(entity, source);
                }
            }
        }

        /// <summary>
        /// Fügt dem Adapter eine Zuordnung(Identifikation der Quellclasse/-Property und der Entität/-Property) hinzu. Mit diese Methode können beliebig Zuordnungen zum Adapter hinzugefügt werden.
        /// </summary>
        /// <param name="sourceMember">Property der Quellklasse.</param>
        /// <param name="entityMember">Property der Zielklasse.</param>
        /// <exception cref="InvalidOperationException">Wenn die angegebene Quellklasse nicht der Klasse entspricht, mit der der Adapter typisiert/deklariert wurde, wird InvalidOperationException geworfen.</exception>
        /// <exception cref="InvalidOperationException">Wenn die angegebene Entität nicht der Klasse entspricht, mit der der Adapter typisiert/deklariert wurde, wird InvalidOperationException geworfen.</exception>
        /// <exception cref="InvalidOperationException">Wenn die Properties inkpompatible Typen haben, wird InvalidOperationException geworfen.</exception>
        /// <exception cref="InvalidOperationException">Wenn die Properties bereits verknüpft sind, wird InvalidOperationException geworfen.</exception>
        private void Add(System.Reflection.PropertyInfo sourceMember, System.Reflection.PropertyInfo entityMember)
        {
            // ReflectedType has to match exactly, so a PropertyInfo obtained through a derived or
            // base type is rejected even if it declares the same property.
            if (!sourceMember.ReflectedType.Equals(this.SourceType))
            {
                throw new InvalidOperationException("Sourcetype does not match!");
            }

            if (!entityMember.ReflectedType.Equals(this.EntityType))
            {
                throw new InvalidOperationException("Entity type does not match!");
            }

            string source = sourceMember.Name;
            string entity = entityMember.Name;

            // The types must be identical; a double property does not map onto a double? property.
            if (!sourceMember.PropertyType.Equals(entityMember.PropertyType))
            {
                throw new InvalidOperationException("Incompatible property types");
            }
            // Both directions are checked before either is written, so a rejected pair leaves the
            // two maps unchanged.
            if (!this.toEntityMap.ContainsKey(source) && !this.fromEntityMap.ContainsKey(entity))
            {
                this.toEntityMap.Add(source, entity);
                this.fromEntityMap.Add(entity, source);
            }
            else
            {
                throw new InvalidOperationException("Properties already mapped");
            }
        }

        /// <summary>
        /// Liefert die Entitäts-Property (die Erweiterung) der übergebenen Quellklassen-Property (Modell), die für die Überführung verwendet wird. Mit dieser Methode kann die Entität-Property
        /// bestimmt werden.
        /// </summary>
        /// <param name="sourceProperty">Modell-Property, für die man die Entität-Property bestimmen möchte.</param>
        /// <returns>Liefert die Property einer Entität.</returns>
        /// <exception cref="KeyNotFoundException">Wenn die Source-Property nicht im Mapping gefunden wird, wird KeyNotFoundException geworfen.</exception>
        public string ResolveToEntity(string sourceProperty)
        {
            try
            {
                return this.toEntityMap[sourceProperty];
            }
            catch (KeyNotFoundException)
            {
                // The lookup failure is thrown again with the missing key in the message; the
                // original stack trace is lost.
                throw new KeyNotFoundException(string.Format("The key {0} was not found in the forwardmap.", sourceProperty));
            }
        }

        /// <summary>
        /// Liefert die Property der Quellclasse (z.B. Model) mit der die übergegbende Property (z.B. der entity) verknüpft ist. Mit dieser Methode kann die Modell-Property bestimmt werden.
        /// </summary>
        /// <param name="entityProperty">Entität-Property, für die man die Modell-Property bestimmen möchte.</param>
        /// <returns>Liefert die Property des Modells.</returns>
        /// <exception cref="KeyNotFoundException">Wenn die Entity-Property nicht im Mapping gefunden wird, wird KeyNotFoundException geworfen.</exception>
        public string ResolveFromEntity(string entityProperty)
        {
            try
            {
                return this.fromEntityMap[entityProperty];
            }
            catch (KeyNotFoundException)
            {
                throw new KeyNotFoundException(string.Format("The key {0} was not found in the reverseMap.", entityProperty));
            }
        }

        /// <summary>
        /// Siehe ResolveToEntity.
        /// </summary>
        /// <param name="propertySelector">Selektor, der die Modell-Property auswählt.</param>
        /// <returns>Gibt die Entitäts-Property als string aus.</returns>
        public string ResolveToEntity<TValue>(Expression<Func<TSource, TValue>> propertySelector)
        {
            try
            {
                return this.toEntityMap[Common.Reflection.ReflectionHelper.ResolveMember(propertySelector)];
            }
            catch (KeyNotFoundException)
            {
                throw new KeyNotFoundException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "The key {0} was not found in the forwardMap.", Common.Reflection.ReflectionHelper.ResolveMember(propertySelector)));
            }
        }

        /// <summary>
        /// Siehe ResolveFromEntity.
        /// </summary>
        /// <param name="propertySelector">Selektor, der die Enitäts-Property auswählt.</param>
        /// <returns>Gibt die Property im Modell als string aus.</returns>
        public string ResolveFromEntity<TValue>(Expression<Func<TEntity, TValue>> propertySelector)
        {
            try
            {
                return this.fromEntityMap[Common.Reflection.ReflectionHelper.ResolveMember(propertySelector)];
            }
            catch (KeyNotFoundException)
            {
                throw new KeyNotFoundException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "The key {0} was not found in the reverseMap.", Common.Reflection.ReflectionHelper.ResolveMember(propertySelector)));
            }
        }

        /// <summary>
        /// Stellt die Anzahl der verknüpften Properties dar.
        /// </summary>
        public int Count
        {
            get
            {
                return toEntityMap.Count;
            }
        }

        /// <summary>
        /// Liefert die Modell-Properties, die im Mapping hinterlegt sind.
        /// </summary>
        public IEnumerable<string> SourceProperties
        {
            // With asterisk entries from the automap, SourceProperties and EntityProperties can
            // hold differently spelled names for the same pair.
            get { return toEntityMap.Keys; }
        }

        /// <summary>
        /// Liefert die Entitäts-Properties, die im Mapping hinterlegt sind.
        /// </summary>
        public IEnumerable<string> EntityProperties
        {
            get { return fromEntityMap.Keys; }
        }
        
        /// <summary>
        /// Überprüft, ob der Adapter die angegebene Quellenclass-Property hat.
        /// </summary>
        /// <param name="propertyName">Name der Property</param>
        /// <returns>TRUE wenn diese vorhanden ist. Ansonsten FALSE.</returns>
        public bool ContainsSourceProperty(string propertyName)
        {
            return this.toEntityMap.ContainsKey(propertyName);
        }

        /// <summary>
        /// Überprüft, ob der Adapter die angegebene Entität-Property hat.
        /// </summary>
        /// <param name="propertyName">Name der Property</param>
        /// <returns>TRUE wenn diese vorhanden ist. Ansonsten FALSE.</returns>
        public bool ContainsEntityProperty(string propertyName)
        {
            return this.fromEntityMap.ContainsKey(propertyName);
        }

        /// <summary>
        /// Überprüft ob ein (umgekehrtes) Mapping für die übergebene Property (Entität-Property) existiert.
        /// </summary>
        /// <param name="property">Die Entität-Property.</param>
        /// <returns> Liefert <c>true</c> wenn das Mapping existiert. Ansonsten <c>false</c>.</returns>
        public bool CanResolveFromEntity(string property)
        {
            return fromEntityMap.ContainsKey(property);
        }
    }
}
