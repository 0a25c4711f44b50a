namespace InstInterface.Requirements
{
    /// <summary>
    /// Требование продукта к системе: Define() проверяет его на этом компьютере.
    /// </summary>
    public abstract class ProductRequirement
    {
        /// <summary>Название требования для списка недостающего.</summary>
        public string Name { get; set; }

        /// <summary>Текст предупреждения (или просьбы перезагрузить компьютер).</summary>
        public string WarningText { get; set; }

        /// <summary>Ссылка, по которой можно получить недостающее.</summary>
        public string ExternalLink { get; set; }

        /// <summary>Требование выполнено.</summary>
        public bool IsAvailable { get; protected set; }

        /// <summary>Требование выполнено, но с предупреждением.</summary>
        public bool IsWarning { get; protected set; }

        /// <summary>Для выполнения требования нужна перезагрузка.</summary>
        public bool NeedReboot { get; protected set; }

        /// <summary>Невыполненное требование прерывает проверку остальных.</summary>
        public bool BreakProccess { get; protected set; }

        /// <summary>Не доустанавливать недостающее ПО.</summary>
        public bool NoAddSoftware { get; set; }

        /// <summary>Проверяет требование и задаёт IsAvailable, IsWarning, NeedReboot.</summary>
        public abstract void Define();
    }
}
