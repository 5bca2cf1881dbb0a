using System.Globalization;

namespace SoldeNia.WPF.Infrastructure.Logging;

public static class LogMessageBuilder
{
    /// <summary>
    /// Fills the message template of a machine-learning warning: {0} the model's name, {1} its
    /// certainty, {2} the warning's key.
    /// </summary>
    public static string FormatAIWarningDataMessageTemplate(string messageTemplate, string modelName, string probability, string warningResourceKey)
    {
        return string.Format(CultureInfo.InvariantCulture, messageTemplate, modelName, probability, warningResourceKey);
    }
}
