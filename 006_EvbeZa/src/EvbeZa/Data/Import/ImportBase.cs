/*
 * Bridges the untyped IDataImport contract to a typed import. The public Import checks the runtime
 * type of the parameter object, casts it and calls the subclass's protected Import. The
 * constructor fixes the extension and description that FileImporter groups and matches plugins by,
 * and it derives DataType from TData.
 */
using System;

namespace EvbeZa.Data.Import
{
    public abstract class ImportBase<TData, TParameters> : IDataImport
    {
        public ImportBase(string fileExtension, string fileDescription)
        {
            this.FileExtension = fileExtension;
            this.FileDescription = fileDescription;
            this.DataType = typeof(TData);
        }

        public object Import(string path, object parameters)
        {
            // This is an exact type comparison, so a derived type is rejected. A null parameters
            // object throws NullReferenceException at GetType before any message is built.
            if (parameters.GetType() != typeof(TParameters))
            {                
                string wrongParameters = "Wrong parameters of type {0} for import of type {1}.";
                wrongParameters = string.Format(wrongParameters, parameters.GetType().Name, typeof(TData).Name);
                throw new ParameterException(wrongParameters);
            }
            return this.Import(path, (TParameters)parameters);
        }

        protected abstract TData Import(string path, TParameters parameters);

        #region IDataImport Members

        /// <summary>
        /// Set once in the constructor. FileImporter selects plugins by comparing this with the
        /// type it was asked for.
        /// </summary>
        public Type DataType
        {
            get;
            private set;
        }

        public string FileExtension
        {
            get;
            set;
        }

        public string FileDescription
        {
            get;
            set;
        }

        #endregion
    }
}
