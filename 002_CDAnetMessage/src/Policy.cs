/*
 * Groups a policy's plan, division and identification numbers, dependant and relationship codes,
 * card sequence number, and its subscriber as a Person.
 */
namespace CDAnetMessage
{
    public class Policy
    {
        public string PolicyPlanNumber { get; set; }

        public string DivisionSectionNumber { get; set; }

        public string IdentificationNumber { get; set; }

        public int DependantCode { get; set; }

        public RelationshipCode RelationshipCode { get; set; }

        public Person Subscriber { get; set; }

        public int CardSequenceVersionNumber { get; set; }
    }
}
