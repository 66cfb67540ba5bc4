using Bralafen.DAL;

namespace Bralafen.Library
{
    /// <summary>
    /// Builds the identifiers of a supplier company's clients and quotes: the company id and the
    /// next running number of that company's records, e.g. "3-2" for company 3's second quote.
    /// </summary>
    public static class Identifier
    {
        public static string GetIndividualIdentifier(int legalEntityId)
        {
            return legalEntityId + "-" + (new IndividualCollection().Where("LegalEntityId", legalEntityId).Load().Count + 1);
        }

        public static string GetSaleIdentifier(int legalEntityId)
        {
            return legalEntityId + "-" + (new SaleCollection().Where("LegalEntityId", legalEntityId).Load().Count + 1);
        }
    }
}
