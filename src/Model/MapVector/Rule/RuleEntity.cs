/*
 * Three rule entity kinds numbered 0 to 2; Node is the default.
 */
namespace MyTrax.Model.MapVector.Rule
{
    public enum RuleEntity
    {
        Node, Way, Relation
    }
}
