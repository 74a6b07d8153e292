/*
 * Fills the shared ProcessingErrors lookup once, when the runtime first initializes
 * ResourceProvider, so that an error code passed by the report engine can be turned into a message
 * and a detail text. The static constructor first adds each entry the lookup already holds again,
 * this time under its Code. It then adds a fixed table of errors for parsing, evaluating, querying
 * and exporting. Because it runs before any static member is used or any instance is created, code
 * that reads ProcessingErrors sees the complete set. An exception thrown here leaves the type
 * unusable, and it resurfaces as a TypeInitializationException on each later access to
 * ResourceProvider.
 */
using System.Collections.Generic;

namespace BoldReports.Web
{
    public abstract partial class ResourceProvider
    {
        /// <summary>
        /// Registers every processing error under its error code, the key the report engine passes,
        /// and adds the errors raised while parsing, evaluating, querying and exporting a report
        /// </summary>
        static ResourceProvider()
        {
            // The values are copied into a new list before the loop because the loop body adds to
            // ProcessingErrors itself. In a .NET collection, adding while enumerating the live
            // Values throws InvalidOperationException on the next step. The copy fixes the set to
            // the entries present when this body starts, so entries added during the loop are not
            // visited again.
            foreach (ErrorInformation error in new List<ErrorInformation>(ProcessingErrors.Values))
            {
                // Each existing entry is stored with its Code as the key, so a lookup by the
                // engine's code string finds it. Add expects a key that is not yet present. If
                // ProcessingErrors rejects duplicate keys as a Dictionary does, an entry already
                // stored under its own code makes Add throw, and that ends the static constructor.
                ProcessingErrors.Add(error.Code, error);
            }

            // Each Message is a composite format string whose numbered placeholders are filled by
            // position, so the indexes show which arguments a code expects, and they differ from
            // code to code. For example, RE0045 puts the dataset name in {1} and the data source's
            // error text in {4}, while RE0060 uses only {0}. Detail is the longer explanation
            // paired with the message. Changing a placeholder index changes which argument appears
            // wherever that code is reported, so it must agree with the order in which the engine
            // supplies its arguments.
            ErrorInformation[] engineErrors = new ErrorInformation[]
            {
                new ErrorInformation {Code="RE0024", Message="The custom code of the report has a compile error \"{4}\".", Detail="The code in the report could not be compiled, correct the statement named in the error."},
                new ErrorInformation {Code="RE0025", Message="The custom code of the report declares a member that is already declared \"{4}\".", Detail="Each member of the report code must have a unique name."},
                new ErrorInformation {Code="RE0026", Message="The custom code of the report creates an instance of a type that has no constructors \"{4}\".", Detail="Only types with an accessible constructor can be created in the report code."},
                new ErrorInformation {Code="RE0027", Message="An error occurred while evaluating a member of the report code. The error message obtained is \"{3}\".", Detail="The member of the custom code or code module threw an error when it was called from an expression."},
                new ErrorInformation {Code="RE0028", Message="The custom code of the report has a 'Module' statement that is not at file or namespace level \"{4}\".", Detail="The report code is compiled inside a class, so it cannot declare modules."},
                new ErrorInformation {Code="RE0045", Message="Query execution failed for the dataset \"{1}\". The error message obtained is \"{4}\".", Detail="An error occurred while retrieving the data of the dataset from its data source."},
                new ErrorInformation {Code="RE0057", Message="The report parameter \"{1}\" is defined more than once.", Detail="Each report parameter must have a unique name."},
                new ErrorInformation {Code="RE0058", Message="The report parameter \"{1}\" has a name that differs from another parameter name only by case.", Detail="Report parameter names must be unique regardless of case."},
                new ErrorInformation {Code="RE0059", Message="The name of the report parameter \"{1}\" is empty or longer than {3} characters.", Detail="The report parameter name has an invalid length."},
                new ErrorInformation {Code="RE0060", Message="The name \"{0}\" is not CLS-compliant.", Detail="Names must begin with a letter and contain only letters, digits and underscores."},
                new ErrorInformation {Code="RE0063", Message="The default value of the report parameter \"{1}\" does not contain any value.", Detail="A default value without a dataset reference must specify at least one value."},
                new ErrorInformation {Code="RE0064", Message="The report parameter \"{1}\" is not multivalued but more than one value is supplied.", Detail="Only a multivalue parameter accepts more than one value."},
                new ErrorInformation {Code="RE0065", Message="The report parameter \"{1}\" is multivalued and allows null values.", Detail="A multivalue report parameter cannot allow null values."},
                new ErrorInformation {Code="RE0066", Message="The report parameter \"{1}\" is not multivalued but has more than one default value.", Detail="Only a multivalue parameter can have more than one default value."},
                new ErrorInformation {Code="RE0067", Message="The available values of the report parameter \"{1}\" do not contain any value.", Detail="Available values without a dataset reference must specify at least one value."},
                new ErrorInformation {Code="RE0068", Message="The default value of the report parameter \"{1}\" refers to the dataset \"{3}\", which does not exist in the report.", Detail="The dataset reference of the parameter value is invalid."},
                new ErrorInformation {Code="RE0072", Message="The report parameter \"{1}\" depends on the report parameter \"{3}\", which does not exist in the report.", Detail="A parameter expression refers to a report parameter that is not defined."},
                new ErrorInformation {Code="RE0073", Message="The value supplied for the report parameter \"{0}\" is not valid.", Detail="The report parameter has no value or a value that does not fit its data type and its null or blank settings."},
                new ErrorInformation {Code="RE0075", Message="The report parameter {1}is not found in the report.", Detail="An expression refers to a report parameter that is not defined."},
                new ErrorInformation {Code="RE0077", Message="The {3} of the report parameter \"{1}\" is null or blank, but the {2} property of the parameter is false.", Detail="The parameter value does not satisfy the null or blank settings of the report parameter."},
                new ErrorInformation {Code="RE0080", Message="The {2} of the report parameter \"{1}\" have a value that does not match the data type of the parameter.", Detail="Parameter values must be convertible to the data type of the report parameter."},
                new ErrorInformation {Code="RE0091", Message="The default value of the report parameter \"{1}\" refers to the field \"{3}\", which does not exist in the dataset \"{2}\".", Detail="The value field of the parameter dataset reference is invalid."},
                new ErrorInformation {Code="RE0129", Message="The report does not define any parameter to resolve the parameter reference \"{0}\".", Detail="An expression refers to report parameters but the report has none."},
                new ErrorInformation {Code="RE0130", Message="The report parameter \"{0}\" is used by a report parameter that precedes it.", Detail="A report parameter can only depend on the report parameters defined before it."},
                new ErrorInformation {Code="RE0152", Message="The {2} expression of the report parameter \"{1}\" refers to a report variable or a function that cannot be used in a parameter expression.", Detail="Report parameter expressions cannot use variables, aggregates or report item references."},
                new ErrorInformation {Code="RE0166", Message="The {2} property of the {0} \"{1}\" has an invalid border width.", Detail="A border width cannot be negative."},
                new ErrorInformation {Code="RE0167", Message="The {0} has a toggle item \"{3}\" in the page header or footer.", Detail="Report items in the page header or footer cannot toggle the visibility of other items."},
                new ErrorInformation {Code="RE0173", Message="The {0} \"{1}\" has more than one action.", Detail="A report item supports only one action."},
                new ErrorInformation {Code="RE0193", Message="The {2} expression of the report item \"{1}\" contains a recursive aggregate with a scope nested inside another aggregate function.", Detail="A nested aggregate cannot be recursive with a scope different from its outer aggregate."},
                new ErrorInformation {Code="RE0194", Message="The {2} expression of the report item \"{1}\" passes a recursive argument to a function that does not support it.", Detail="First, Last, Aggregate, RowNumber, Previous, RunningValue and HideDuplicate functions do not accept a recursive argument."},
                new ErrorInformation {Code="RE0197", Message="The {2} expression of the report item \"{1}\" contains a nested aggregate with a scope inside a data region cell.", Detail="Nested aggregates with a scope different from the outer aggregate are not supported in data region cells."},
                new ErrorInformation {Code="RE0212", Message="The {2} expression of the report item \"{1}\" uses the Previous function in an aggregate with a scope.", Detail="The Previous function cannot be nested in an aggregate that specifies a different scope."},
                new ErrorInformation {Code="RE0223", Message="The {2} expression of the report item \"{1}\" uses a RunningValue aggregate inside another aggregate function.", Detail="A RunningValue aggregate cannot be nested in an aggregate function."},
                new ErrorInformation {Code="RE0294", Message="The {2} expression of the report item \"{1}\" uses the RunningValue function inside an aggregate function.", Detail="The RunningValue function cannot be nested in an aggregate function."},
                new ErrorInformation {Code="RE0299", Message="The {2} expression of the report item \"{1}\" aggregates a report item that belongs to a data region group.", Detail="Aggregates of report item references are not supported for items inside data region groups."},
                new ErrorInformation {Code="RE0307", Message="The expression \"{0}\" has a scope \"{1}\" that is not valid for the aggregate function.", Detail="The scope of an aggregate must be the name of a containing group, data region or dataset."},
                new ErrorInformation {Code="RE0326", Message="The field \"{0}\" cannot be found in the underlying dataset.", Detail="An expression refers to a field that is not defined in the dataset."},
                new ErrorInformation {Code="RE0328", Message="An error occurred while generating the code classes of the report. The error message obtained is \"{2}\".", Detail="The custom code or the code modules of the report could not be loaded."},
                new ErrorInformation {Code="RE0331", Message="The {2} expression of the report item \"{1}\" calls the function \"{3}\" with an invalid number of arguments.", Detail="The RunningValue function takes an expression, an aggregate function and a scope."},
                new ErrorInformation {Code="RE0332", Message="An error occurred while evaluating the expression \"{3}\". {4}", Detail="The expression contains an invalid syntax or calls a function that is not supported."},
                new ErrorInformation {Code="RE0333", Message="The expression \"{2}\" of the report item \"{1}\" has a function call without a closing parenthesis.", Detail="Every function call in an expression must end with a closing parenthesis."},
                new ErrorInformation {Code="RE0418", Message="The operator \"{1}\" in the expression \"{3}\" is not supported.", Detail="The expression uses an operator that cannot be evaluated."},
                new ErrorInformation {Code="RE0540", Message="The Level function \"{0}\" used in the report item \"{1}\" is not supported.", Detail="The Level function cannot be used in this expression."},
                new ErrorInformation {Code="RE0549", Message="The function \"{1}\" was called on a sequence that contains no elements.", Detail="The function requires at least one value to evaluate."},
                new ErrorInformation {Code="RE0551", Message="The Aggregate function used in the expression \"{0}\" is not supported.", Detail="The Aggregate function cannot be evaluated by the report processing."},
                new ErrorInformation {Code="RE0555", Message="One or more errors occurred while parsing the report item \"{1}\".", Detail="The report item definition contains invalid values, see the errors listed below."},
                new ErrorInformation {Code="RE0556", Message="An error occurred while parsing the report item \"{1}\".", Detail="The report item definition could not be processed."},
                new ErrorInformation {Code="RE0559", Message="An error occurred while evaluating the report item \"{1}\".", Detail="The expressions or properties of the report item could not be evaluated."},
                new ErrorInformation {Code="RE0560", Message="One or more errors occurred while evaluating the report item \"{1}\".", Detail="The expressions or properties of the report item could not be evaluated, see the errors listed below."},
                new ErrorInformation {Code="RE0570", Message="An error occurred while loading the {0} {1}.", Detail="The report definition could not be read, check that it is a valid report."},
                new ErrorInformation {Code="RE0571", Message="An error occurred while loading the assemblies referenced by the {0}.", Detail="A code module assembly of the report could not be loaded."},
                new ErrorInformation {Code="RE0575", Message="An error occurred while exporting the {1} items using the {0}.", Detail="The data visualization items could not be converted to images for the export."},
                new ErrorInformation {Code="RE0576", Message="The {2} expression of the report parameter \"{1}\" refers to a field.", Detail="Report parameter expressions cannot use dataset fields."},
                new ErrorInformation {Code="RE0580", Message="An error occurred in the {0}. ", Detail="An error occurred while exporting the report."},
                new ErrorInformation {Code="RE0581", Message="An error occurred while serializing the report item {0}. ", Detail="An error occurred while creating the page model of the report item."},
                new ErrorInformation {Code="RE0582", Message="An error occurred while converting the {0}. ", Detail="The value could not be converted to a brush."},
                new ErrorInformation {Code="RE0583", Message="An error occurred while processing the {0}. ", Detail="An error occurred while processing the report."},
                new ErrorInformation {Code="RE0584", Message="An error occurred while evaluating the {0}. ", Detail="An error occurred while evaluating the report."},
                new ErrorInformation {Code="RE0585", Message="An error occurred in the {0} data extension. ", Detail="An error occurred while retrieving data from the data source."},
                new ErrorInformation {Code="RE0588", Message="An error occurred while handling the {0} event. ", Detail="An error occurred in the report viewer control."},
                new ErrorInformation {Code="RE0595", Message="An aggregate function in the expression has no field argument. {4}", Detail="Cumulative functions must be called with a field value."},
            };

            // These entries are added after the copy loop, so the engine codes join the entries
            // already present. If the collection rejects duplicate keys, a code here that is
            // already a key makes Add fail and aborts the type's initialization. That holds
            // whether the code comes from the earlier entries or appears twice in this table.
            foreach (ErrorInformation error in engineErrors)
            {
                // The key is the Code text, such as "RE0045", so an entry is found only when the
                // code the engine passes matches it under the collection's key comparison.
                ProcessingErrors.Add(error.Code, error);
            }
        }
    }
}
