namespace NOVA.Entity
{
    public class InitResult
    {
        /// <summary>
        /// 是否有效
        /// </summary>
        public bool IsValid { get; set; }

        /// <summary>
        /// 是否初始化模型
        /// </summary>
        public bool InitModel { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrMsg { get; set; }

        /// <summary>
        /// 警告信息=街景
        /// </summary>
        public string WarnMsg { get; set; }

        /// <summary>
        /// 信息
        /// </summary>
        public string Info { get; set; }
    }
}
