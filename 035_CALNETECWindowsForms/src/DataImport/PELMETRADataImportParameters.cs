/*
 * Holds the settings for one data import and carries them between dialogs and controls. The raw
 * data comes either from a text source described by file settings and raw text, or from a database
 * connection with an optional alias. The object also holds the loaded raw table, a second table,
 * the definitions chosen for import and for update, the import mode, the row counts and a time
 * range. The class and both nested descriptors are marked serializable. GetFieldDefinitions
 * returns null here and is virtual so that a derived type can supply the available definitions.
 */
using System;
using System.Text;

using CALNETEC.Common;
using CALNETEC.Common.SQL;
using CALNETEC.Windows.Forms.DataTables;



//***************************************************************************
//**
//**  Model-Parameter - Klasse für Importformular
//**  PELMETRADataImportParameters
//**
//***************************************************************************

namespace CALNETEC.Windows.Forms.DataImport
{
    [Serializable()] public class PELMETRADataImportParameters
    {
        [Serializable()] public class PELMETRADataImportRawDBSourceDescriptor
        {
            private bool _isConnectionValid;

            private SqlServerConnectionData _DBConnectionData = new SqlServerConnectionData();
            private string _DBAlias = "";

            public PELMETRADataImportRawDBSourceDescriptor()
            {
            }

            public SqlServerConnectionData DBConnectionData
            {
                get { return _DBConnectionData; }
                set { _DBConnectionData = value; }
            }

            public bool IsConnectionValid
            {
                get { return _isConnectionValid; }
                set { _isConnectionValid = value; }
            }

            public string DBAlias
            {
                get { return _DBAlias; }
                set { _DBAlias = value; }
            }

            public string DBName()
            {
                // A non-empty alias wins; when the alias is "" the connection's Database name is
                // returned.
                if ((_DBAlias != ""))
                {
                    return _DBAlias;
                }
                else
                {
                    return _DBConnectionData.Database;
                }
            }
        }

        [Serializable()] public class PELMETRADataImportRawTextSourceDescriptor : E2KCSVFileDescriptor
        {
            private PELMETRADataImportRawTextDataType _rawDataType;

            private string _rawDataText = "";

            /// <summary>
            /// Starts at int.MaxValue, the largest value the setting can take.
            /// </summary>
            private int _rawTextMaxLines = int.MaxValue;

            public PELMETRADataImportRawTextSourceDescriptor()
            {
                // Every new text descriptor starts with this encoding, overriding whatever the
                // base descriptor set.
                Encoding = StringHelpers.UnserEncoding;
            }

            public PELMETRADataImportRawTextDataType RawDataType
            {
                get { return _rawDataType; }
                set { _rawDataType = value; }
            }

            public string RawDataText
            {
                get { return _rawDataText; }
                set { _rawDataText = value; }
            }

            public int RawTextMaxLines
            {
                get { return _rawTextMaxLines; }
                set { _rawTextMaxLines = value; }
            }
        }


        /// <summary>
        /// New instances start with ImportNew and Ignore.
        /// </summary>
        PELMETRADataImportType _importType = PELMETRADataImportType.ImportNew;
        PELMETRADataImportHandleExistingType _handleExisting = PELMETRADataImportHandleExistingType.Ignore;
        #region Props

        PELMETRADataTable _rawDataTable;
        PELMETRADataTable _prognoseDataTable;
        /// <summary>
        /// Created once and exposed without setters, so callers change the contents, as SetRange
        /// does, rather than replace the collection.
        /// </summary>
        PELMETRADataImportFieldDefinitionCollection _importDefinitions = new PELMETRADataImportFieldDefinitionCollection();
        PELMETRADataImportFieldDefinitionCollection _updateDefinitions = new PELMETRADataImportFieldDefinitionCollection();
        PELMETRACheckedNameObjectPairCollection _fieldsToCompleteList = new PELMETRACheckedNameObjectPairCollection(true);

        public PELMETRADataTable RawDataTable
        {
            get { return _rawDataTable; }
            set
            {
                // Reset first so a null table leaves both counts at 0.
                _maxCountSource = 0;
                _rawDataTable = value;
                if ((_rawDataTable != null))
                {
                    // A table with 120 rows sets MaxCountSource to 120.
                    _maxCountSource = _rawDataTable.Rows.Count;
                }
                // The import count restarts at the full source count on each assignment, so a
                // lower limit has to be set after the table.
                _maxCountToImport = _maxCountSource;
            }
        }

        public PELMETRADataTable PrognoseDataTable
        {
            get { return _prognoseDataTable; }
            set { _prognoseDataTable = value; }
        }

        public PELMETRADataImportFieldDefinitionCollection ImportDefinitions
        {
            get { return _importDefinitions; }
        }

        public PELMETRADataImportFieldDefinitionCollection UpdateDefinitions
        {
            get { return _updateDefinitions; }
        }

        public PELMETRACheckedNameObjectPairCollection FieldsToCompleteList
        {
            get { return _fieldsToCompleteList; }
        }

        public virtual PELMETRADataImportFieldDefinitionCollection GetFieldDefinitions()
        {
            // Returns null in this class; the assignments control passes the result straight to
            // its field mover, so only an override gives it a list.
            return null;
        }
        public PELMETRADataImportType ImportType
        {
            get { return _importType; }
            set { _importType = value; }
        }

        public PELMETRADataImportHandleExistingType HandleExisting
        {
            get { return _handleExisting; }
            set { _handleExisting = value; }
        }

        public int MaxCountSource
        {
            get { return _maxCountSource; }
            set { _maxCountSource = value; }
        }


        public int MaxCountToImport
        {
            get { return _maxCountToImport; }
            set { _maxCountToImport = value; }
        }

        #endregion
        #region Data Source

        /// <summary>
        /// Both source descriptors are created with the object and their properties have no
        /// setters, so TextDataSource and DBDataSource are never null.
        /// </summary>
        PELMETRADataImportParameters.PELMETRADataImportRawTextSourceDescriptor _textDataSource = new PELMETRADataImportParameters.PELMETRADataImportRawTextSourceDescriptor();
        public PELMETRADataImportRawTextSourceDescriptor TextDataSource
        {
            get { return _textDataSource; }
        }

        PELMETRADataImportParameters.PELMETRADataImportRawDBSourceDescriptor _dbDataSource = new PELMETRADataImportParameters.PELMETRADataImportRawDBSourceDescriptor();
        public PELMETRADataImportRawDBSourceDescriptor DBDataSource
        {
            get { return _dbDataSource; }
        }

        #endregion

        /// <summary>
        /// Chooses the source: the assignments control treats DBDataSource specially and otherwise
        /// reads the text source by its RawDataType.
        /// </summary>
        PELMETRADataImportSourceType _rawDataSourceType;
        public PELMETRADataImportSourceType RawDataSourceType
        {
            get { return _rawDataSourceType; }
            set { _rawDataSourceType = value; }
        }

        /// <summary>
        /// Both times start at DateTime.MinValue.
        /// </summary>
        System.DateTime _startTime = System.DateTime.MinValue;
        public System.DateTime StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }

        System.DateTime _endTimeTime = System.DateTime.MinValue;
        public System.DateTime EndTimeTime
        {
            get { return _endTimeTime; }
            set { _endTimeTime = value; }
        }

        /// <summary>
        /// Changed only through the RawDataTable setter or the MaxCountSource setter.
        /// </summary>
        int _maxCountSource;

        int _maxCountToImport;

        bool _checkDataOnly;

        public bool CheckDataOnly
        {
            get { return _checkDataOnly; }
            set { _checkDataOnly = value; }
        }
    }


}
