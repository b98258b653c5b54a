namespace CDAnetMessage
{
    public enum RelationshipCode : int
    {
        Self = 1,
        Spouse = 2,
        Child = 3,
        CommonLawSpouse = 4,
        Other = 5,
        NoSecondaryPlan = 0
    }
}
