using BoldReports.Models;
using BoldReports.Models.ReportViewer;

namespace BoldReports
{
    /// <summary>
    /// Represents the ParameterSettings class
    /// </summary>
    public class ParameterSettingsBuilder
    {
        ParameterSettings parameterSettings = new ParameterSettings();

        /// <summary>
        /// Extension method for Report Prameter Settings method
        /// </summary>
        /// <param name="parameterSettings"></param>
        public ParameterSettingsBuilder(ParameterSettings parameterSettings)
        {
            this.parameterSettings = parameterSettings;
        }
        /// <summary>
        /// Specifies the DelimiterChar
        /// </summary>
        /// <param name="delimiterChar"></param>
        /// <returns></returns>
        public ParameterSettingsBuilder DelimiterChar(string delimiterChar)
        {
            parameterSettings.DelimiterChar = delimiterChar;
            return this;
        }

        /// <summary>
        /// Specifies the PopupHeight
        /// </summary>
        /// <param name="popupHeight"></param>
        /// <returns></returns>
        public ParameterSettingsBuilder PopupHeight(string popupHeight)
        {
            parameterSettings.PopupHeight = popupHeight;
            return this;
        }

        /// <summary>
        /// Specifies the PopupWidth
        /// </summary>
        /// <param name="popupWidth"></param>
        /// <returns></returns>
        public ParameterSettingsBuilder PopupWidth(string popupWidth)
        {
            parameterSettings.PopupWidth = popupWidth;
            return this;
        }
        /// <summary>
        /// Specifies the ItemWidth
        /// </summary>
        /// <param name="itemWidth"></param>
        /// <returns></returns>
        public ParameterSettingsBuilder ItemWidth(string itemWidth)
        {
            parameterSettings.ItemWidth = itemWidth;
            return this;
        }

        /// <summary>
        /// Specifies the LabelWidth
        /// </summary>
        /// <param name="labelWidth"></param>
        /// <returns></returns>
        public ParameterSettingsBuilder LabelWidth(string labelWidth)
        {
            parameterSettings.LabelWidth = labelWidth;
            return this;
        }

        /// <summary>
        /// Specifies the DateTimePickerType
        /// </summary>
        /// <param name="dateTimePickerType"></param>
        /// <returns></returns>
        public ParameterSettingsBuilder DateTimePickerType(BoldReports.ReportViewerEnums.DateTimePickerType dateTimePickerType)
        {
            parameterSettings.DateTimePickerType = dateTimePickerType;
            return this;
        }

        /// <summary>
        /// Specifies the AccessInternalValue
        /// </summary>
        /// <param name="accessInternalValue"></param>
        /// <returns></returns>
        public ParameterSettingsBuilder AccessInternalValue(bool accessInternalValue)
        {
            parameterSettings.AccessInternalValue = accessInternalValue;
            return this;
        }

        /// <summary>
        /// Specifies the HideParameterBlock
        /// </summary>
        /// <param name="hideParameterBlock"></param>
        /// <returns></returns>
        public ParameterSettingsBuilder HideParameterBlock(bool hideParameterBlock)
        {
            parameterSettings.HideParameterBlock = hideParameterBlock;
            return this;
        }

        /// <summary>
        /// Specifies the MaxDateTime
        /// </summary>
        /// <param name="maxDateTime"></param>
        /// <returns></returns>
        public ParameterSettingsBuilder MaxDateTime(System.DateTime? maxDateTime)
        {
            parameterSettings.MaxDateTime = maxDateTime;
            return this;
        }

        /// <summary>
        /// Specifies the MinDateTime
        /// </summary>
        /// <param name="minDateTime"></param>
        /// <returns></returns>
        public ParameterSettingsBuilder MinDateTime(System.DateTime? minDateTime)
        {
            parameterSettings.MinDateTime = minDateTime;
            return this;
        }

        /// <summary>
        /// Specifies the TimeDisplayFormat
        /// </summary>
        /// <param name="timeDisplayFormat"></param>
        /// <returns></returns>
        public ParameterSettingsBuilder TimeDisplayFormat(string timeDisplayFormat)
        {
            parameterSettings.TimeDisplayFormat = timeDisplayFormat;
            return this;
        }
        /// <summary>
        /// Specifies the DateTimeFormat
        /// </summary>
        /// <param name="dateTimeFormat"></param>
        /// <returns></returns>
        public ParameterSettingsBuilder DateTimeFormat(string dateTimeFormat)
        {
            parameterSettings.DateTimeFormat = dateTimeFormat;
            return this;
        }
        /// <summary>
        /// Specifies the TimeInterval
        /// </summary>
        /// <param name="timeInterval"></param>
        /// <returns></returns>
        public ParameterSettingsBuilder TimeInterval(int timeInterval)
        {
            parameterSettings.TimeInterval = timeInterval;
            return this;
        }
    }
}
