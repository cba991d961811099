public class ReelConfigVO
{
}
