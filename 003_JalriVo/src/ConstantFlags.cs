/*
 * Declares an empty class with no members or behavior.
 */
namespace JalriVo {
    public class ConstantFlags { }
}
