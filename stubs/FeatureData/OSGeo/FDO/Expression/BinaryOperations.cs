// Stand-in for the feature data objects API's arithmetic operations.
namespace OSGeo.FDO.Expression
{
    public enum BinaryOperations
    {
        BinaryOperations_Add,
        BinaryOperations_Subtract,
        BinaryOperations_Multiply,
        BinaryOperations_Divide
    }
}
