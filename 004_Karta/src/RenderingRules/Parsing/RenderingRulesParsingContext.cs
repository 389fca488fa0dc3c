/*
 * Holds the services a rules parse needs: the file system, properties registry, script engine,
 * spatial function registry and templating engine, plus the current parsing result. Processors
 * reach it to validate properties, check drawing symbols and load imported scripts.
 * SetParsingResult must be called before LoadAndValidatePythonScript runs, since that method reads
 * the result's base directory and records its errors there.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Parsing;
using Valtenor.OsmLibrary.Specifications.SpatialFunctions;
using Karta.Extensibility;

namespace Karta.RenderingRules.Parsing
{
    public class RenderingRulesParsingContext :
        IRenderingRulesParsingContext
    {
        private readonly IFileSystem fileSystem;
        private readonly IRenderingPropertiesRegistry renderingPropertiesRegistry;
        /// <summary>
        /// Set only by SetParsingResult; null until then.
        /// </summary>
        private ParsingResult<IRenderingRuleset> parsingResult;
        private readonly IPythonScriptEngine pythonScriptEngine;
        private ISpatialConditionFunctionsRegistry spatialConditionFunctionsRegistry;
        private ITemplatingEngine templatingEngine;

        public RenderingRulesParsingContext(IFileSystem fileSystem,
                                            IRenderingPropertiesRegistry renderingPropertiesRegistry,
                                            IPythonScriptEngine pythonScriptEngine,
                                            ISpatialConditionFunctionsRegistry spatialConditionFunctionsRegistry,
                                            ITemplatingEngine templatingEngine)
        {
            this.fileSystem = fileSystem;
            this.renderingPropertiesRegistry = renderingPropertiesRegistry;
            this.pythonScriptEngine = pythonScriptEngine;
            this.spatialConditionFunctionsRegistry = spatialConditionFunctionsRegistry;
            this.templatingEngine = templatingEngine;
        }

        #region IRenderingRulesParsingContext Members

        public ParsingResult<IRenderingRuleset> ParsingResult
        {
            get { return parsingResult; }
        }

        public IRenderingPropertiesRegistry RenderingPropertiesRegistry
        {
            get { return renderingPropertiesRegistry; }
        }

        public ISpatialConditionFunctionsRegistry SpatialConditionFunctionsRegistry
        {
            get { return spatialConditionFunctionsRegistry; }
        }

        public void SetParsingResult(ParsingResult<IRenderingRuleset> result)
        {
            parsingResult = result;
        }

        public bool IsDrawingSymbolSupported(string drawingSymbolName)
        {
            // Delegates to the templating engine, so the supported symbol names are whatever it
            // reports.
            return templatingEngine.SupportsSymbolType(drawingSymbolName);
        }

        public void ValidateProperty(string propertyName, string propertyValue, ParsingContext parsingContext, bool usedLocally)
        {
            // Exceptions from the registry are not caught here; ValidatePropertyValue catches
            // FormatException, KeyNotFoundException and ParsingException.
            renderingPropertiesRegistry.ValidateProperty(propertyName, propertyValue, parsingContext, usedLocally);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public ImportedScriptData LoadAndValidatePythonScript(string scriptFileName, Token nameToken, Token valueToken)
        {
            // Without a base directory a relative name cannot be resolved, so this case throws
            // instead of recording an event.
            string basedir = parsingResult.ParsedObject.BaseDirectory;
            if (basedir == null)
            {
                throw new InvalidOperationException("Scripting base directory was not set.");
            }
            string fullname;
            // A rooted name is used unchanged; otherwise, base 'rules' with 'style.py' gives the
            // two joined by the platform separator.
            if (Path.IsPathRooted(scriptFileName))
            {
                fullname = scriptFileName;
            }
            else
            {
                fullname = Path.Combine(basedir, scriptFileName);
            }
            // Each failure below records an error event at the value token and returns null, which
            // callers treat as already reported.
            if (!fileSystem.DoesFileExist(fullname))
            {
                string info = string.Format(CultureInfo.InvariantCulture, "Python script file '{0}' does not exist",
                                            fullname);
                parsingResult.AddEvent(ParsingEventSeverity.Error, info, valueToken);
                return null;
            }
            string contents;
            try
            {
                contents = fileSystem.ReadFileAsString(fullname);
            }
            catch (IOException ioex)
            {
                // Only IOException becomes an event; other exceptions from the read propagate.
                string info = string.Format(CultureInfo.InvariantCulture,
                                            "Python script file '{0}' could not be loaded: {1}", fullname, ioex.Message);
                parsingResult.AddEvent(ParsingEventSeverity.Error, info, valueToken);
                return null;
            }
            try
            {
                // The created script is not kept; the call only checks that the engine accepts the
                // contents, and any exception it throws becomes an error event.
                pythonScriptEngine.CreateScriptFromString(contents);
            }
            catch (Exception ex)
            {
                string info = string.Format(CultureInfo.InvariantCulture,
                                            "Python script file '{0}' could not be compiled: {1}", fullname,
                                            ex.Message);
                parsingResult.AddEvent(ParsingEventSeverity.Error, info, valueToken);
                return null;
            }
            // Keeps the name as written and the resolved path, together with the contents that
            // were checked.
            return new ImportedScriptData(scriptFileName, fullname, contents);
        }

        #endregion
    }
}
