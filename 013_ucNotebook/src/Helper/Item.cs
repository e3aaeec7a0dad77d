/*
 * Holds two integers, temp and duty, first set by the constructor.
 */
namespace ucNotebook.Service
{
    public class Item
    {
    public int temp { get; set; }
    public int duty { get; set; }

    // 构造函数
    public Item(int s1, int v1)
        {
            // The first argument becomes temp and the second becomes duty.
            temp = s1;
            duty = v1;
        }
    }
}
