using System;

namespace VelriLia.Common.Interface;

public interface IGlobalCache
{
    /// <summary>
    /// 缓存数据
    /// </summary>
    /// <param name="key">缓存的key</param>
    /// <param name="val">数据</param>
    void Add(string key, object val);

    /// <summary>
    /// 缓存指定生命周期的数据
    /// </summary>
    /// <param name="key">缓存的key</param>
    /// <param name="val">数据</param>
    /// <param name="utcTime">缓存时长</param>
    void Add(string key, object val, DateTimeOffset utcTime);

    /// <summary>
    /// 根据Key查询缓存
    /// </summary>
    /// <param name="key">缓存的key</param>
    object Get(string key);

    /// <summary>
    /// 根据Key移除缓存
    /// </summary>
    object Remove(string key);
}
