/// <summary>
/// Describes one selectable nail item: its category, the image number behind its icon and tool
/// paths, its sort position, and a key built at construction from category and sort position.
/// </summary>
public class NailItemData
{
    /// <summary>
    /// 类型
    /// </summary>
    public NailCategory category;
    /// <summary>
    /// 图片序号
    /// </summary>
    public int texture_index;
    /// <summary>
    /// 排序序号
    /// </summary>
    public int sort_index;
    /// <summary>
    /// rv key值
    /// </summary>
    public string key;

    public NailItemData(NailCategory _category, int _texture_index, int _sort_index)
    {
        category = _category;
        texture_index = _texture_index;
        sort_index = _sort_index;
        // Unlike GetRVKey, this uses the enum's ToString and sort_index; sort index 4 gives
        // "nailsalon_<category>_004".
        key = string.Format("nailsalon_{0}_{1:D3}", _category.ToString(), _sort_index);
    }
    /// <summary>
    /// 取得图标
    /// </summary>
    /// <returns></returns>
    public string GetIconPath()
    {
        return category.GetItemSpritePath(texture_index);
    }
    public string GetToolPath()
    {
        return category.GetItemToolPath(texture_index);
    }
    public string GetKey(int index)
    {
        return string.Format("Nail Salon_{0}_{1:D3}", category.ToString(), index);
    }
}
