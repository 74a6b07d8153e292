namespace BoldReports.Processing.ObjectModels
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using BoldReports.RDL.Internal;
    using Newtonsoft.Json;

    #region Fields

    /// <summary>
    /// Fields in expression will be evaluated in this class
    /// </summary>
    public class Fields : BoldReports.RDL.DOM.IReportDispose, IDisposable
    {
        FieldExpression fieldExpression;

        #region Constructor

        [SuppressMessage("Microsoft.Performance", "CA1823: Avoid unused private fields")]
        ExpressionEngine expressionEngine;
        /// <summary>
        /// Initializes a new instance of the <see cref="Fields"/> class.
        /// </summary>
        /// <param name="expressionEngine">The expression engine.</param>
        /// <param name="fieldExpression">The field expression.</param>
        internal Fields(ExpressionEngine expressionEngine,FieldExpression fieldExpression)
        {
            this.expressionEngine = expressionEngine;
            this.fieldExpression = fieldExpression;
        }

        #endregion

        #region Internal Methods
        internal BoldReports.RDL.DOM.Field DomField { get; set; }

        internal object GetValue(string fieldName)
        {
            this.DomField = null;
            if (!string.IsNullOrEmpty(fieldName) && !fieldName.StartsWith("SfTempExp"))
            {
                if (fieldExpression != null && fieldExpression.DomField == null)
                {
                    fieldExpression.DomField = expressionEngine.GetDOMDataField(fieldName);
                }
                if (fieldExpression != null && fieldExpression.DomField != null)
                {
                    this.DomField = fieldExpression.DomField;
                }
                else
                {
                    this.DomField = expressionEngine.GetDOMDataField(fieldName);
                }
            }
            fieldExpression = null;
            return GetFieldValue(fieldName);
        }

        /// <summary>
        /// Gets the . with the specified key.
        /// </summary>
        /// <value></value>
        public Field this[string key]
        {
            get
            {
                this.DomField = expressionEngine.GetDOMDataField(key);
                if(this.DomField == null)
                {
                    Field emptyField = new Field();
                    emptyField.Value = null;
                    emptyField.IsMissing = true;
                    return emptyField;
                }
                return GetFieldValue(key);
            }
        }

        internal Field GetFieldValue(string fieldName)
        {
            Field field = new Field();
            bool value = false;
            if (expressionEngine.Data != null && this.DomField != null)
            {
                object val = expressionEngine.GetDataValue(this.DomField, out value);
                if (value)
                {
                    field.Value = val;
                }
            }
            else if (expressionEngine.Data != null && !string.IsNullOrEmpty(fieldName) && !fieldName.StartsWith("SfTempExp"))
            {
                object val = null;
                if (expressionEngine.Data is BoldReports.RDL.Data.ReportData)
                {
                    try
                    {
                        if ((expressionEngine.Data as BoldReports.RDL.Data.ReportData).HashTable != null )
                        {
                            val = ((BoldReports.RDL.Data.ReportData)expressionEngine.Data).HashTable[fieldName];
                        }
                        else
                        {
                            val = ((BoldReports.RDL.Data.ReportData)expressionEngine.Data).Data[fieldName];
                        }

                        if (val == null)
                        {
                            throw ReportUtil.UpdateException(expressionEngine.PageModel.CommonProperties, "RE0326", fieldName);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ReportUtil.UpdateException(expressionEngine.PageModel.CommonProperties, "RE0326", fieldName, null, null, null, null, null, ex);
                    }
                }
            }

            if (!value && expressionEngine.FieldValues != null && expressionEngine.FieldValues.Count > 0 && expressionEngine.FieldValues.Keys.Contains(fieldName))
            {
                value = true;
                field.Value = expressionEngine.FieldValues[fieldName];
            }

            if (!value && expressionEngine.ExpressionFieldValues != null && expressionEngine.ExpressionFieldValues.Count > 0)
            {
                for (int i = 0; i < expressionEngine.ExpressionFieldValues.Count; i++)
                {
                    ReportFieldValue fieldValue = expressionEngine.ExpressionFieldValues[i];
                    if (fieldValue.Field.Name == fieldName)
                    {
                        value = true;
                        if (fieldValue.Value != null && fieldValue.Value is GroupValueInfo)
                        {
                            DataField dataField = fieldValue.Field;

                            ReportingEngineFieldValue summary = new ReportingEngineFieldValue()
                            {
                                Field = dataField,
                                Summary = dataField.GetSummaryInstance()
                            };
                            var expressionValue = expressionEngine.GetEvalExpression(fieldValue.Field.Expression);
                            if (expressionValue is ReportFieldValue)
                                expressionValue = (expressionValue as ReportFieldValue).Value;
                            summary.Summary.Combine(expressionValue);
                            fieldValue.Value = summary.Summary.GetResult();

                        }

                        field.Value = fieldValue.Value;
                    }
                }
            }

            if (!value && fieldName.StartsWith("SfTempExp") && expressionEngine.ExpressionValues != null)
            {
                foreach (ReportFieldValue fieldValue in expressionEngine.ExpressionValues)
                {
                    if (fieldValue.Field.Name == fieldName)
                    {
                        value = true;
                        field.Value = fieldValue.Value;
                    }
                }
            }

            field.IsMissing = value ? false : true;
            return field;
        }

        #endregion

        #region IDisposable Methods

        /// <summary>
        /// Releases all resource used by the <see cref="Fields"/> object.
        /// </summary>
        /// <remarks>Call <see cref="Dispose()"/> when you are finished using the 
        /// <see cref="Fields"/>. The <see cref="Dispose"/> method leaves the 
        /// <see cref="Fields"/> in an unusable state. After calling 
        /// <see cref="Dispose"/>, you must release all references to the 
        /// <see cref="Fields"/> so the garbage collector can reclaim the memory 
        /// that the <see cref="Fields"/> was occupying.</remarks>
        public void Dispose()
        {
            expressionEngine = null;
            this.fieldExpression = null;
        }

        #endregion
    }

    /// <summary>
    /// Object for evaluate field expression
    /// </summary>
    public class Field
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Field"/> class.
        /// </summary>
        internal Field()
        {
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public object Value { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Field"/> is missing.
        /// </summary>
        /// <value><c>true</c> if this instance is missing; otherwise, <c>false</c>.</value>
        public bool IsMissing { get; internal set; }
    }

    #endregion

    #region Parameters

    /// <summary>
    /// Parameters in expression will be evaluated in this class
    /// </summary>
    public class Parameters 
    {
        public string Expression;
        private ExpressionEngine expressionEngine;
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Parameters"/> class.
        /// </summary>
        [JsonConstructor]
        internal Parameters(ExpressionEngine expressionEngine)
        {
            this.expressionEngine = expressionEngine;
        }

        #endregion

        #region Internal Methods

        internal Parameter GetValue(string parameterName)
        {
            expressionEngine.Expression = this.Expression;
            Parameter parameter = expressionEngine.GetParameterPlaceHolderValue(parameterName);
            return parameter;
        }

        #endregion

        /// <summary>
        /// Gets the parameter with the specified key.
        /// </summary>
        public Parameter this[string key]
        {
            get
            {
                return GetValue(key);
            }
        }

        #region IsDisposable

        /// <summary>
        /// Releases all resource used by the <see cref="Parameters"/> object.
        /// </summary>
        /// <remarks>Call <see cref="Dispose()"/> when you are finished using the 
        /// <see cref="Parameters"/>. The <see cref="Dispose"/> method leaves the 
        /// <see cref="Parameters"/> in an unusable state. After calling 
        /// <see cref="Dispose"/>, you must release all references to the 
        /// <see cref="Parameter"/> so the garbage collector can reclaim the memory 
        /// that the <see cref="Parameters"/> was occupying.</remarks>
        public void Dispose()
        {
            expressionEngine = null;
        }

        #endregion
    }

    /// <summary>
    /// Object for evaluate parameter expression
    /// </summary>
    public class Parameter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Parameter"/> class.
        /// </summary>
        internal Parameter()
        {
               
        }

        /// <summary>
        /// Gets the parameter value
        /// </summary>
        /// <value>The value.</value>
        [SuppressMessage("Microsoft.Naming", "CA1721: Property names should not match get methods")]
        public object Value { get; internal set; }

        /// <summary>
        /// Gets the parameter label
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1721: Property names should not match get methods")]
        public object Label { get; internal set; }

        /// <summary>
        /// Gets the count of parameter value
        /// </summary>
        public int Count { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether parameter is multi valued
        /// </summary>
        public bool IsMultiValue { get; internal set; }

        /// <summary>
        /// Gets the parameter operator symbol
        /// </summary>
        public string Operator { get; internal set; }

        /// <summary>
        /// Gets the parameter datatype
        /// </summary>
        public string DataType { get; internal set; }

        /// <summary>
        /// Gets the parameter element type
        /// </summary>
        public BoldReports.Web.ElementType ElementType { get; internal set; }

        /// <summary>
        /// Gets the parameter display type
        /// </summary>
        public bool IsDisplayTime { get; internal set; }

        /// <summary>
        /// Gets the value for respective index
        /// </summary>
        /// <param name="index">Instance should be int</param>
        /// <returns>Return value for respective instance</returns>
        public object GetValue(int index)
        {
            if (Value is IList<object>)
            {
                return (Value as IList<object>)[index];
            }
            else if (!IsMultiValue)
            {
                return Value;
            }
            return null; 
        }

        /// <summary>
        /// Gets the label for respective index
        /// </summary>
        /// <param name="index">Instance should be int</param>
        /// <returns>Return label for respective instance</returns>
        public object GetLabel(int index)
        {
            if (Label is IList<object>)
            {
                return (Label as IList<object>)[index];
            }
            else if (!IsMultiValue)
            {
                return Label;
            }
            return null; 
        }
    }

    #endregion

    #region ReportItems

    /// <summary>
    /// ReportItems in expression will be evaluated in this class
    /// </summary>
    public class ReportItems
    {
        #region Constructor

        [SuppressMessage("Microsoft.Performance", "CA1823: Avoid unused private fields")]
        ExpressionEngine expressionEngine;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportItems"/> class.
        /// </summary>
        /// <param name="expressionEngine">The expression engine.</param>
        [JsonConstructor]
        internal ReportItems(ExpressionEngine expressionEngine)
        {
            this.expressionEngine = expressionEngine;
        }

        #endregion

        #region Public Suppress messages

        /// <summary>
        /// Gets the . with the specified key.
        /// </summary>
        /// <value></value>
        public ReportItem this[string key]
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region IDisposable Methods

        /// <summary>
        /// Releases all resource used by the <see cref="ReportItems"/> object.
        /// </summary>
        /// <remarks>Call <see cref="Dispose()"/> when you are finished using the 
        /// <see cref="ReportItems"/>. The <see cref="Dispose"/> method leaves the 
        /// <see cref="ReportItems"/> in an unusable state. After calling 
        /// <see cref="Dispose"/>, you must release all references to the 
        /// <see cref="ReportItems"/> so the garbage collector can reclaim the memory 
        /// that the <see cref="ReportItems"/> was occupying.</remarks>
        public void Dispose()
        {
            expressionEngine = null;
        }
        #endregion
    }

    /// <summary>
    /// Object for evaluate report items expression
    /// </summary>
    public class ReportItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportItem"/> class.
        /// </summary>
        internal ReportItem()
        {
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public object Value { get; internal set; }
    }

    #endregion

    #region Variables

    /// <summary>
    /// Variables in expression will be evaluated in this class
    /// </summary>
    public class Variables
    {
        private ExpressionEngine expressionEngine;
        /// <summary>
        /// Initializes a new instance of the <see cref="Variables"/> class.
        /// </summary>
        /// <param name="expressionEngine">The expression engine.</param>
        [JsonConstructor]
        internal Variables(ExpressionEngine expressionEngine)
        {
            this.expressionEngine = expressionEngine;
        }

        #region Internal Methods

        internal Variable GetValue(string variableName)
        {
            ReportUtil.UpdateMethodType("BoldReports.Processing.ObjectModel.Variables", "GetValue");
            if (expressionEngine.ReportVariables != null && expressionEngine.ReportVariables.Count > 0)
            {
                VariableInfo info = expressionEngine.ReportVariables
                                        .Where(variable => variable.Name == variableName).FirstOrDefault();
                if (info == null)
                {
                    throw ReportUtil.UpdateException(expressionEngine.PageModel.CommonProperties, "RE0023", variableName);
                }
                Variable result = new Variable(info);
                return result;
            }
            else
            {
                throw ReportUtil.UpdateException(expressionEngine.PageModel.CommonProperties, "RE0023", variableName);
            }
        }

        #endregion

        #region Public Suppress messages

        /// <summary>
        /// Gets the . with the specified key.
        /// </summary>
        /// <value></value>
        public Variable this[string key]
        {
            get
            {
                return GetValue(key);
            }
        }

        #endregion

        #region IDisposable Methods

        /// <summary>
        /// Releases all resource used by the <see cref="Variables"/> object.
        /// </summary>
        /// <remarks>Call <see cref="Dispose()"/> when you are finished using the 
        /// <see cref="Variables"/>. The <see cref="Dispose"/> method leaves the 
        /// <see cref="Variables"/> in an unusable state. After calling 
        /// <see cref="Dispose"/>, you must release all references to the 
        /// <see cref="Variable"/> so the garbage collector can reclaim the memory 
        /// that the <see cref="Variables"/> was occupying.</remarks>
        public void Dispose()
        {
            expressionEngine = null;
        }

        #endregion
    }

    /// <summary>
    /// Object for evaluate variable expression
    /// </summary>
    public class Variable
    {
        #region Private Members

        private VariableInfo variableInfo;

        #endregion       

        #region Constructors

        internal Variable(VariableInfo variableInfo)
        {
            this.variableInfo = variableInfo;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets and sets value of the variable.
        /// </summary>
        /// <value>The value.</value>
        /// <remarks>If the variable is not writable, set will be ignored.</remarks>
        public Object Value
        {
            get
            {
                return variableInfo.Value;
            }
            set
            {
                if (variableInfo.Writable)
                {
                    variableInfo.Value = value;
                }
            }
        }

        /// <summary>
        /// Sets the variable to the specified value.
        /// </summary>
        /// <param name="variableValue">Variable value which to be set.</param>
        /// <returns>True is success else False.</returns>      
        public bool SetValue(Object variableValue)
        {
            return variableInfo.SetValue(variableValue);
        }
        
        /// <summary>
        /// Gets a value whether the variable is writable.
        /// </summary>
        /// <returns>True if the variable is writable.</returns>      
        /// <remarks>
        /// <list type="bullet"> 
        /// <item> <description>All the Page-scoped variables which specified in Variables API 
        /// are readable and writable.</description></item>
        /// <item> <description>All the Report-scoped variables which speficied in Variables API 
        /// are readable and additionaly they can be written on the '<b>ReportEnd</b>' event. </description></item>
        /// </list>
        /// Built-in variables are not supported in Variable API.
        /// </remarks>
        public bool Writable
        {
            get
            {
                return variableInfo.Writable;
            }
        }
        #endregion

        #region IDisposable Methods

        /// <summary>
        /// Releases all resource used by the <see cref="Variable"/> object.
        /// </summary>
        /// <remarks>Call <see cref="Dispose()"/> when you are finished using the 
        /// <see cref="Variable"/>. The <see cref="Dispose"/> method leaves the 
        /// <see cref="Variable"/> in an unusable state. After calling 
        /// <see cref="Dispose"/>, you must release all references to the 
        /// <see cref="Variable"/> so the garbage collector can reclaim the memory 
        /// that the <see cref="Variable"/> was occupying.</remarks>
        public void Dispose()
        {
            variableInfo = null;
        }

        #endregion
    }

    #endregion
}
