using Humanizer;

namespace CalteMex.Services
{
    /// <summary>
    /// An amount in words for printed bills, e.g. 1234.50 gives "One Thousand Two Hundred And
    /// Thirty-Four Rupees And Fifty Paise Only".
    /// </summary>
    public static class NumberToWordsHelper
    {
        public static string ConvertAmountToWords(decimal amount)
        {
            var rupees = (long)Math.Floor(Math.Abs(amount));
            var paise = (int)Math.Round((Math.Abs(amount) - rupees) * 100);
            var words = rupees.ToWords() + " rupees" + (paise > 0 ? " and " + paise.ToWords() + " paise" : "") + " only";
            return words.Transform(To.TitleCase);
        }
    }
}
