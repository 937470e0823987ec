/*
 * Holds a fixed, in-memory table of authored bot scenario definitions and serves it in two ways:
 * as an ordered read-only list and as a lookup by id. The array of rows is filled by the static
 * initializer, and the id index is built from that array when the class is first used. The index
 * is never rebuilt or changed afterwards, so the list and the lookup always describe the same set
 * of entries. A lookup miss throws instead of returning null, so callers either get a definition
 * or stop with an exception.
 */
using System;
using System.Collections.Generic;

namespace Syvotix.Bots060
{
    /// <summary>Стабильный каталог всех authored-сценариев из спецификаций.</summary>
    public static class ScenarioCatalog060
    {
        /// <summary>
        /// Array.AsReadOnly wraps the existing array in a ReadOnlyCollection without copying it, so
        /// each read of this property makes a new thin wrapper over the same storage. Callers
        /// cannot add, remove or replace entries through it. Enumeration order is the order of the
        /// initializer below, grouped by prefix (OBS, NAV, CBT and so on up to NPC). Code that
        /// relies on position, such as taking the first row of a group, depends on that authored
        /// order staying as it is.
        /// </summary>
        public static IReadOnlyList<ScenarioDefinition060> Rows => Array.AsReadOnly(rows);

        /// <summary>
        /// Returns the definition whose Id exactly matches the given string, using the index that
        /// Build creates when the class is first used. An unknown id is an error, not an empty
        /// result, so no caller has to check for null. For example, Require("NAV05") returns the
        /// lift entry, while Require("NAV13") throws because the navigation group stops at NAV12.
        /// </summary>
        public static ScenarioDefinition060 Require(string id)
        {
            // Null is tested first because Dictionary.TryGetValue throws ArgumentNullException for
            // a null key. With this test, a null id and an unknown id both end in the same
            // ArgumentException. Matching is ordinal, so "nav05" or "NAV05 " with a trailing space
            // does not match. The message does not include the id that was requested.
            if (id == null || !byId.TryGetValue(id, out var row))
                throw new ArgumentException("Unknown authored scenario");
            // Returns the entry that Build stored for this id. Repeated calls with the same id
            // give the same stored entry, because the index is never changed after it is built.
            return row;
        }

        /// <summary>
        /// Builds the id index in one pass over the rows array. It is called once, from the static
        /// initializer of byId, and only at that moment. It reads rows directly, so rows must
        /// already be assigned when it runs.
        /// </summary>
        private static Dictionary<string, ScenarioDefinition060> Build()
        {
            // StringComparer.Ordinal compares ids character by character, with no culture rules
            // and no case folding. Lookups in Require therefore need the exact spelling used in
            // the rows.
            var d = new Dictionary<string, ScenarioDefinition060>(StringComparer.Ordinal);
            // Add is used, not the indexer, so a repeated Id throws ArgumentException instead of
            // silently replacing the earlier row. Because this runs inside the type's static
            // initialization, such a failure surfaces as a TypeInitializationException the first
            // time any member of the class is touched, and the class stays unusable after that.
            // With the rows as listed, each Id is distinct. A row whose Id were null would make
            // Add throw ArgumentNullException, with the same effect.
            foreach (var row in rows) d.Add(row.Id, row);
            // When the loop finishes, the dictionary holds exactly one entry for each row, 184 in
            // all, so Require can answer every id that Rows lists.
            return d;
        }

/// <summary>
/// Each entry passes six values in the same order. They are an id string, a three-letter prefix
/// that repeats the start of the id, an integer from 0 to 4, the text of a markdown table row that
/// begins with that same id, a relative path under docs/, and an integer that increases down the
/// list for each path. The row texts do not share one column layout. Some have a second cell naming
/// a side or a role, others a condition, and some end with a repeated integer cell. Any code that
/// parses this text has to allow for the different shapes. New entries need an id that is not yet
/// used, or Build will fail.
/// </summary>
private static readonly ScenarioDefinition060[] rows = new[]{
new ScenarioDefinition060("OBS01","OBS",1,"| OBS01 | Оба | Видимая угроза: оценить доступную атаку и положение. | 1 | Цель погибла/скрылась — прекратить сопровождение по фактической позиции. |","docs/technical-specification-bot-scenarios.md",234),
new ScenarioDefinition060("OBS02","OBS",1,"| OBS02 | Оба | Потеря видимости: проверить последнюю известную область. | 1 | Истёк срок памяти — вернуться к миссии. |","docs/technical-specification-bot-scenarios.md",235),
new ScenarioDefinition060("OBS03","OBS",2,"| OBS03 | Оба | Доступный звуковой сигнал: исследовать приблизительную область. | 2 | Источник не подтверждён — не стрелять по скрытым координатам. |","docs/technical-specification-bot-scenarios.md",236),
new ScenarioDefinition060("OBS04","OBS",2,"| OBS04 | Оба | Несколько видимых угроз: выбрать опасную для роли/миссии. | 2 | Пересмотр при смене угрозы с порогом устойчивости. |","docs/technical-specification-bot-scenarios.md",237),
new ScenarioDefinition060("OBS05","OBS",2,"| OBS05 | Оба | Увиден опасный тип атаки: учитывать наблюдавшийся приём. | 2 | Новое поведение противника не угадывается заранее. |","docs/technical-specification-bot-scenarios.md",238),
new ScenarioDefinition060("OBS06","OBS",3,"| OBS06 | Оба | Получено сообщение союзника: уточнить поиск и уровень уверенности. | 3 | Старое/неподтверждённое сообщение забыть. |","docs/technical-specification-bot-scenarios.md",239),
new ScenarioDefinition060("OBS07","OBS",3,"| OBS07 | Противник | Поиск нарушителя в секторе с участниками отряда. | 3 | Ограниченное время и расстояние; вернуться на пост. |","docs/technical-specification-bot-scenarios.md",240),
new ScenarioDefinition060("OBS08","OBS",4,"| OBS08 | Оба | Наблюдаемая приманка: проверить признаки и выбрать реакцию. | 4 | Возможна ошибка; скрытый флаг «приманка» не раскрывается. |","docs/technical-specification-bot-scenarios.md",241),

new ScenarioDefinition060("NAV01","NAV",1,"| NAV01 | Оба | Достижимая цель: ходьба по обычному маршруту. | 1 | Достигнут допустимый радиус/найдено препятствие. |","docs/technical-specification-bot-scenarios.md",247),
new ScenarioDefinition060("NAV02","NAV",1,"| NAV02 | Оба | Уступ или разрыв: физически выполнимый прыжок. | 1 | Нет траектории — другой путь; без серии прыжков на месте. |","docs/technical-specification-bot-scenarios.md",248),
new ScenarioDefinition060("NAV03","NAV",1,"| NAV03 | Оба | Доступная стена: лазание телом, которое это умеет. | 1 | Нет опоры/запрещено телом — обход. |","docs/technical-specification-bot-scenarios.md",249),
new ScenarioDefinition060("NAV04","NAV",1,"| NAV04 | Оба | Спуск: выбрать безопасную точку приземления. | 1 | Повреждена опора — пересмотреть до начала падения. |","docs/technical-specification-bot-scenarios.md",250),
new ScenarioDefinition060("NAV05","NAV",1,"| NAV05 | Оба | Лифт: подход, ожидание, посадка, поездка, выход. | 1 | Учесть фазу лифта и свободное место; отказ по конечному ожиданию. |","docs/technical-specification-bot-scenarios.md",251),
new ScenarioDefinition060("NAV06","NAV",1,"| NAV06 | Оба | Доступный портал/выход: подготовить и выполнить переход по правилам режима. | 1 | Нет разрешения/готовности команды — безопасное ожидание. |","docs/technical-specification-bot-scenarios.md",252),
new ScenarioDefinition060("NAV07","NAV",1,"| NAV07 | Оба | Разрушен участок: перестроить затронутый маршрут. | 1 | Нет пути — ограниченные альтернативы, затем сообщение. |","docs/technical-specification-bot-scenarios.md",253),
new ScenarioDefinition060("NAV08","NAV",2,"| NAV08 | Оба | Препятствие: прорубить/прострелить разрешённый проход. | 2 | Защищённый объект или нехватка ресурсов — обход. |","docs/technical-specification-bot-scenarios.md",254),
new ScenarioDefinition060("NAV09","NAV",2,"| NAV09 | Оба | Прямая дорога опасна: выбрать обход с оценкой затрат. | 2 | Обход не даёт пользы — прежняя задача/безопасная позиция. |","docs/technical-specification-bot-scenarios.md",255),
new ScenarioDefinition060("NAV10","NAV",1,"| NAV10 | Союзник | Разделение команды: догнать/перегруппироваться без телепорта. | 1 | Лидер недостижим — ближайшая безопасная точка и сообщение. |","docs/technical-specification-bot-scenarios.md",256),
new ScenarioDefinition060("NAV11","NAV",3,"| NAV11 | Оба | Несколько тел на узком проходе: уступить и согласовать очередность. | 3 | Резерв места истёк — пересмотреть очередь. |","docs/technical-specification-bot-scenarios.md",257),
new ScenarioDefinition060("NAV12","NAV",1,"| NAV12 | Оба | Летающее/ползучее тело: специальный маршрут и дистанция по его возможностям. | 1 | Не применять прыжковый граф героя к другому телу. |","docs/technical-specification-bot-scenarios.md",258),

new ScenarioDefinition060("CBT01","CBT",1,"| CBT01 | Оба | Цель в допустимой зоне: родная/подобранная атака. | 1 | Реальный cooldown, линия огня и расход. |","docs/technical-specification-bot-scenarios.md",264),
new ScenarioDefinition060("CBT02","CBT",1,"| CBT02 | Оба | Ближнее оружие: сблизиться, ударить, выдержать восстановление. | 1 | Недостижимая цель — сменить позицию/доступное оружие. |","docs/technical-specification-bot-scenarios.md",265),
new ScenarioDefinition060("CBT03","CBT",2,"| CBT03 | Оба | Дальнее оружие: занять эффективную дистанцию. | 2 | Противник приблизился — отход/доступная ближняя атака. |","docs/technical-specification-bot-scenarios.md",266),
new ScenarioDefinition060("CBT04","CBT",2,"| CBT04 | Оба | Наблюдаемый движущийся противник: допустимое упреждение. | 2 | Потеря наблюдения — прогноз быстро теряет уверенность. |","docs/technical-specification-bot-scenarios.md",267),
new ScenarioDefinition060("CBT05","CBT",2,"| CBT05 | Оба | Есть укрытие: занять, выйти на атаку, вернуться. | 2 | Укрытие разрушено/занято — новая позиция. |","docs/technical-specification-bot-scenarios.md",268),
new ScenarioDefinition060("CBT06","CBT",1,"| CBT06 | Оба | Опасное направление огня: сменить позицию/отойти. | 1 | Перемещение не должно закрывать путь союзнику. |","docs/technical-specification-bot-scenarios.md",269),
new ScenarioDefinition060("CBT07","CBT",0,"| CBT07 | Оба | Видимая граната, фитиль, обвал, огонь, пресс или опасная зона. | 0 | Приоритет аварийного выхода; реакция использует доступный сигнал. |","docs/technical-specification-bot-scenarios.md",270),
new ScenarioDefinition060("CBT08","CBT",2,"| CBT08 | Оба | Несколько подходов: зайти сбоку вместо прямой атаки. | 2 | Ограничить дальность обхода и не потерять цель миссии. |","docs/technical-specification-bot-scenarios.md",271),
new ScenarioDefinition060("CBT09","CBT",2,"| CBT09 | Оба | Низкое здоровье: уйти, укрыться, позвать помощь. | 2 | Охрана/критичная миссия определяет допустимость отхода. |","docs/technical-specification-bot-scenarios.md",272),
new ScenarioDefinition060("CBT10","CBT",2,"| CBT10 | Оба | Цель недоступна обычной атаке: подходящая суперспособность. | 2 | Нет заряда/способности/безопасной зоны — другая задача. |","docs/technical-specification-bot-scenarios.md",273),
new ScenarioDefinition060("CBT11","CBT",3,"| CBT11 | Оба | Краткое огневое прикрытие известного направления для движения союзника. | 3 | Реальный расход и конечное время; без гарантированного эффекта подавления. |","docs/technical-specification-bot-scenarios.md",274),
new ScenarioDefinition060("CBT12","CBT",4,"| CBT12 | Оба | Доступная взрывоопасная бочка/опора: тактическое разрушение. | 4 | Отказ при риске для команды, миссии или своего маршрута. |","docs/technical-specification-bot-scenarios.md",275),
new ScenarioDefinition060("CBT13","CBT",3,"| CBT13 | Оба | Безопасная связка: заморозка/стазис/щит/приманка плюс атака. | 3 | Проверить фактический эффект перед следующим действием. |","docs/technical-specification-bot-scenarios.md",276),
new ScenarioDefinition060("CBT14","CBT",2,"| CBT14 | Оба | Противник защищён: сменить угол, дождаться наблюдаемого окна уязвимости. | 2 | Не придумывать игнорирование брони/неуязвимости. |","docs/technical-specification-bot-scenarios.md",277),

new ScenarioDefinition060("RES01","RES",0,"| RES01 | Оба | Пустой магазин: обычная перезарядка. | 0 | Нет резерва — доступная альтернатива, без бесплатных патронов. |","docs/technical-specification-bot-scenarios.md",283),
new ScenarioDefinition060("RES02","RES",0,"| RES02 | Оба | Перегрев, усталость или давление: штатное восстановление/обслуживание. | 0 | Соблюдать ресурсную механику персонажа. |","docs/technical-specification-bot-scenarios.md",284),
new ScenarioDefinition060("RES03","RES",2,"| RES03 | Оба | Впереди безопасная пауза: подготовить магазин/ресурс. | 2 | Непосредственная угроза меняет намерение в рамках исполнителя. |","docs/technical-specification-bot-scenarios.md",285),
new ScenarioDefinition060("RES04","RES",2,"| RES04 | Оба | Видно полезное оружие: оценить замену с учётом роли и пути. | 2 | Недостижимо/занято/опаснее пользы — сохранить текущее. |","docs/technical-specification-bot-scenarios.md",286),
new ScenarioDefinition060("RES05","RES",1,"| RES05 | Оба | Мало боеприпасов: подобрать доступные совместимые. | 1 | Предмет исчез/запас полон — отменить. |","docs/technical-specification-bot-scenarios.md",287),
new ScenarioDefinition060("RES06","RES",1,"| RES06 | Оба | Реально доступен предмет лечения/защиты: применить по правилам. | 1 | Нет механики или предмета — использовать укрытие/отход. |","docs/technical-specification-bot-scenarios.md",288),
new ScenarioDefinition060("RES07","RES",3,"| RES07 | Оба | Несколько союзников нуждаются в добыче: распределить по необходимости. | 3 | Резервирование конечное; физический подбор обязателен. |","docs/technical-specification-bot-scenarios.md",289),
new ScenarioDefinition060("RES08","RES",4,"| RES08 | Оба | Остался последний заряд: сравнить текущую пользу и ближайшую задачу. | 4 | Миссия может разрешить аварийный расход; запас не абсолютный запрет. |","docs/technical-specification-bot-scenarios.md",290),
new ScenarioDefinition060("RES09","RES",1,"| RES09 | Оба | Подбор отвлекает от цели: отменить избыточный крюк. | 1 | Ограничить время и удаление от команды/поста. |","docs/technical-specification-bot-scenarios.md",291),

new ScenarioDefinition060("ALL01","ALL",1,"| ALL01 | Союзник | Следовать игроку, сохранять роль и удобную дистанцию. | 1 | Не копировать каждый прыжок; использовать свой путь. |","docs/technical-specification-bot-scenarios.md",297),
new ScenarioDefinition060("ALL02","ALL",1,"| ALL02 | Союзник | Команда удерживать точку/охранять актора. | 1 | Отход только от непосредственной опасности с возвращением. |","docs/technical-specification-bot-scenarios.md",298),
new ScenarioDefinition060("ALL03","ALL",1,"| ALL03 | Союзник | Команда приоритетной атаки. | 1 | Невозможная/запрещённая цель — сообщить и выбрать альтернативу. |","docs/technical-specification-bot-scenarios.md",299),
new ScenarioDefinition060("ALL04","ALL",1,"| ALL04 | Союзник | Команда взаимодействовать, взять предмет или сесть в технику. | 1 | Нет возможности/места/ресурса — явный отказ. |","docs/technical-specification-bot-scenarios.md",300),
new ScenarioDefinition060("ALL05","ALL",3,"| ALL05 | Союзник | Игрок взаимодействует/перезаряжается: прикрыть доступный подход. | 3 | Игрок завершил действие — вернуться к роли. |","docs/technical-specification-bot-scenarios.md",301),
new ScenarioDefinition060("ALL06","ALL",2,"| ALL06 | Союзник | Союзник в опасности: атаковать угрозу или освободить путь отхода. | 2 | Не наносить дополнительный ущерб спасаемому. |","docs/technical-specification-bot-scenarios.md",302),
new ScenarioDefinition060("ALL07","ALL",1,"| ALL07 | Союзник | Требуется спасение пленника/сопровождаемого NPC. | 1 | Спасение выполняется обычным взаимодействием и условиями миссии. |","docs/technical-specification-bot-scenarios.md",303),
new ScenarioDefinition060("ALL08","ALL",1,"| ALL08 | Союзник | Разные игроки дали конфликтующие команды. | 1 | Применить заранее заданные полномочия; не менять лидера каждый тик. |","docs/technical-specification-bot-scenarios.md",304),
new ScenarioDefinition060("ALL09","ALL",1,"| ALL09 | Союзник | Игрок остановился/отстаёт: удержать безопасную позицию и ждать. | 1 | Конечная политика ожидания, без бесконечного ухода вперёд. |","docs/technical-specification-bot-scenarios.md",305),
new ScenarioDefinition060("ALL10","ALL",3,"| ALL10 | Союзник | Гибель, переход или смена состава: передать задачу живому участнику. | 3 | Не воскресить потерянного героя и не создать нового бота автоматически. |","docs/technical-specification-bot-scenarios.md",306),

new ScenarioDefinition060("ENM01","ENM",0,"| ENM01 | Противник | Патрулировать сектор по назначенному маршруту. | 0 | Тревога переводит в разрешённый боевой режим. |","docs/technical-specification-bot-scenarios.md",312),
new ScenarioDefinition060("ENM02","ENM",1,"| ENM02 | Противник | Охранять пост, объект или доступ к выходу. | 1 | Не преследовать дальше разрешённой области. |","docs/technical-specification-bot-scenarios.md",313),
new ScenarioDefinition060("ENM03","ENM",2,"| ENM03 | Противник | Наблюдаемая цель вошла в подготовленную зону засады. | 2 | Не использовать скрытые координаты для момента атаки. |","docs/technical-specification-bot-scenarios.md",314),
new ScenarioDefinition060("ENM04","ENM",3,"| ENM04 | Противник | Передать тревогу и последнюю наблюдаемую область. | 3 | Предупреждение ограничено дальностью, каналом и сроком. |","docs/technical-specification-bot-scenarios.md",315),
new ScenarioDefinition060("ENM05","ENM",3,"| ENM05 | Противник | Отряд распределяет фронт, обход и удержание позиции. | 3 | Потеря участника освобождает его место и задачу. |","docs/technical-specification-bot-scenarios.md",316),
new ScenarioDefinition060("ENM06","ENM",2,"| ENM06 | Противник | Опасная встреча: отход к доступному союзнику/укрытию. | 2 | Конечное расстояние; без вызова бесконечных подкреплений. |","docs/technical-specification-bot-scenarios.md",317),
new ScenarioDefinition060("ENM07","ENM",1,"| ENM07 | Противник | Оружие кончилось: добыть доступное или применить родную альтернативу. | 1 | Тело должно уметь брать предметы; турель не становится пехотой. |","docs/technical-specification-bot-scenarios.md",318),
new ScenarioDefinition060("ENM08","ENM",2,"| ENM08 | Противник | Враг-пилот: занять разрешённую технику/покинуть повреждённую. | 2 | Занятое место и отсутствие способности запрещают посадку. |","docs/technical-specification-bot-scenarios.md",319),
new ScenarioDefinition060("ENM09","ENM",0,"| ENM09 | Противник | Моральная/комедийная реакция, если предусмотрена персонажем. | 0 | Реплика/поза прерывается угрозой; ресурсные правила сохраняются. |","docs/technical-specification-bot-scenarios.md",320),

new ScenarioDefinition060("MSN01","MSN",1,"| MSN01 | Оба | Дойти до назначенного выхода/точки миссии. | 1 | Учитывать разрешения режима и готовность состава. |","docs/technical-specification-bot-scenarios.md",326),
new ScenarioDefinition060("MSN02","MSN",1,"| MSN02 | Оба | Уничтожить разрешённый объект или защитить свой. | 1 | Смена состояния объекта прекращает действие. |","docs/technical-specification-bot-scenarios.md",327),
new ScenarioDefinition060("MSN03","MSN",1,"| MSN03 | Оба | Кнопка, вентиль, замок, терминал: выполнить фактическое взаимодействие. | 1 | Предварительные условия/ключи/механика обязательны. |","docs/technical-specification-bot-scenarios.md",328),
new ScenarioDefinition060("MSN04","MSN",2,"| MSN04 | Оба | Сопровождать назначенного актора, очищать ближайший путь. | 2 | Держать ограниченный радиус, не уходить за добычей. |","docs/technical-specification-bot-scenarios.md",329),
new ScenarioDefinition060("MSN05","MSN",2,"| MSN05 | Оба | Оборона волн: удерживать сектор и запас до следующего эпизода. | 2 | Волны создаёт миссия, бот не спавнит подкрепления сам. |","docs/technical-specification-bot-scenarios.md",330),
new ScenarioDefinition060("MSN06","MSN",3,"| MSN06 | Оба | Несколько задач: согласовать порядок обязательных целей. | 3 | Зависимости подтверждаются реальным состоянием, не предположением. |","docs/technical-specification-bot-scenarios.md",331),
new ScenarioDefinition060("MSN07","MSN",2,"| MSN07 | Оба | Захват/удержание территории и объектов, если режим это поддерживает. | 2 | Пользоваться правилами именно этого режима и обычным взаимодействием. |","docs/technical-specification-bot-scenarios.md",332),
new ScenarioDefinition060("MSN08","MSN",2,"| MSN08 | Оба | Арена: FFA — личная победа; командный режим — задача своей стороны. | 2 | Чужая фракция не превращается в союзника по универсальной роли. |","docs/technical-specification-bot-scenarios.md",333),
new ScenarioDefinition060("MSN09","MSN",2,"| MSN09 | Оба | Башня/вертикальный маршрут или длительная сессия, когда режим доступен. | 2 | Не предполагать бесконечную карту, streaming или ресурсы готовыми. |","docs/technical-specification-bot-scenarios.md",334),

new ScenarioDefinition060("EQP01","EQP",2,"| EQP01 | Оба | Оценить полезность устройства и доступность посадки. | 2 | Учитывать размер, маршрут, запас, места, владение и полномочия. |","docs/technical-specification-bot-scenarios.md",340),
new ScenarioDefinition060("EQP02","EQP",2,"| EQP02 | Оба | Водитель: перевозить к достижимой точке, ждать нужных пассажиров. | 2 | Конечное ожидание; не вытеснять владельца. |","docs/technical-specification-bot-scenarios.md",341),
new ScenarioDefinition060("EQP03","EQP",1,"| EQP03 | Оба | Пассажир: занять разрешённое место, выйти в безопасной зоне. | 1 | Не выдавать пассажиру оружие/управление, которых у места нет. |","docs/technical-specification-bot-scenarios.md",342),
new ScenarioDefinition060("EQP04","EQP",2,"| EQP04 | Оба | Вооружённая машина/танк: выбрать позицию и вести штатный огонь. | 2 | Проверять линию огня, слабые места, расход и опасность взрыва. |","docs/technical-specification-bot-scenarios.md",343),
new ScenarioDefinition060("EQP05","EQP",2,"| EQP05 | Оба | Экзоскелет: ближний бой/расчистка/энергетическая атака по модели. | 2 | Габариты могут закрывать проход; не игнорировать столкновения. |","docs/technical-specification-bot-scenarios.md",344),
new ScenarioDefinition060("EQP06","EQP",2,"| EQP06 | Оба | Ранец: пролететь допустимый участок с запасом на посадку. | 2 | Нет безопасной посадки/топлива — наземная альтернатива. |","docs/technical-specification-bot-scenarios.md",345),
new ScenarioDefinition060("EQP07","EQP",2,"| EQP07 | Оба | Планер: использовать доступную высоту и точку приземления. | 2 | Не приписывать планеру двигатель или возможность набрать высоту. |","docs/technical-specification-bot-scenarios.md",346),
new ScenarioDefinition060("EQP08","EQP",0,"| EQP08 | Оба | Критический корпус/топливо: покинуть устройство разрешённым способом. | 0 | Устройство без аварийного выхода требует планирования до критической точки. |","docs/technical-specification-bot-scenarios.md",347),
new ScenarioDefinition060("EQP09","EQP",1,"| EQP09 | Оба | Наземное снаряжение/броня/расходник: применить фактический эффект. | 1 | Отсутствующий тип эффекта блокирует сценарий. |","docs/technical-specification-bot-scenarios.md",348),
new ScenarioDefinition060("EQP10","EQP",3,"| EQP10 | Оба | Командный транспорт: распределить водитель/пассажиры/прикрытие. | 3 | Отказ посадки или потеря пилота отменяет групповой план. |","docs/technical-specification-bot-scenarios.md",349),

new ScenarioDefinition060("BLD01","BLD",2,"| BLD01 | Оба | Не хватает материала: добыть и физически подобрать разрешённый ресурс. | 2 | Предел добычи и времени; обязательная миссия сохраняет приоритет. |","docs/technical-specification-bot-scenarios.md",355),
new ScenarioDefinition060("BLD02","BLD",2,"| BLD02 | Оба | Нужна защита: оплатить и построить допустимое укрытие. | 2 | Проверить опоры, проход, коллизии и реально доступную постройку. |","docs/technical-specification-bot-scenarios.md",356),
new ScenarioDefinition060("BLD03","BLD",3,"| BLD03 | Оба | Разрыв пути: построить разрешённую опору/мост. | 3 | Нельзя обещать проходимость до проверки физического маршрута. |","docs/technical-specification-bot-scenarios.md",357),
new ScenarioDefinition060("BLD04","BLD",3,"| BLD04 | Оба | Оборона: подготовить баррикаду с проходом своей команды. | 3 | Защищённые объекты и выход не блокируются. |","docs/technical-specification-bot-scenarios.md",358),
new ScenarioDefinition060("BLD05","BLD",4,"| BLD05 | Оба | Тактический обвал/проход: разрушить опору с оценкой последствий. | 4 | Опасность для союзника или обязательного пути запрещает действие. |","docs/technical-specification-bot-scenarios.md",359),
new ScenarioDefinition060("BLD06","BLD",2,"| BLD06 | Оба | Постройка потеряла пользу: отказаться/разобрать по существующим правилам. | 2 | Возврат материала только если его реально предоставляет механика. |","docs/technical-specification-bot-scenarios.md",360),

new ScenarioDefinition060("FLR01","FLR",0,"| FLR01 | Оба | Нет прогресса: ограниченный новый маршрут/другая задача. | 0 | Не маскировать застревание колебаниями и спамом прыжка. |","docs/technical-specification-bot-scenarios.md",366),
new ScenarioDefinition060("FLR02","FLR",0,"| FLR02 | Оба | Предмет, цель, укрытие или место заняты/исчезли. | 0 | Освободить резерв и пересчитать доступность. |","docs/technical-specification-bot-scenarios.md",367),
new ScenarioDefinition060("FLR03","FLR",0,"| FLR03 | Оба | Условия действия устарели: отменить до следующего опасного шага. | 0 | Оплаченный расход не возвращается автоматически. |","docs/technical-specification-bot-scenarios.md",368),
new ScenarioDefinition060("FLR04","FLR",0,"| FLR04 | Оба | Герой/актор погиб или потерял управление. | 0 | Остановить выдачу команд и освободить задачи. |","docs/technical-specification-bot-scenarios.md",369),
new ScenarioDefinition060("FLR05","FLR",0,"| FLR05 | Оба | Смена комнаты/карты, checkpoint/retry. | 0 | Восстановить согласованное состояние мира и режима жизней. |","docs/technical-specification-bot-scenarios.md",370),
new ScenarioDefinition060("FLR06","FLR",0,"| FLR06 | Оба | Бот/человек сменяют управление в разрешённом режиме. | 0 | Один авторитетный владелец; в кампании disconnect сам не добавляет бота. |","docs/technical-specification-bot-scenarios.md",371),
new ScenarioDefinition060("FLR07","FLR",0,"| FLR07 | Оба | Превышен вычислительный бюджет/невалидный профиль. | 0 | Сохранить обязательные ограничения; отложить необязательный выбор/использовать безопасный валидный профиль. |","docs/technical-specification-bot-scenarios.md",372),

new ScenarioDefinition060("BOS01","BOS",0,"| BOS01 | Видимая допустимая цель и стадия Waiting. | Выбрать разрешённый приём текущей фазы, показать Warning. | Потеря цели обрабатывается правилами ядра, не скрытым сопровождением. |","docs/technical-specification-bot-scenarios.md",505),
new ScenarioDefinition060("BOS02","BOS",0,"| BOS02 | Наступила стадия Active. | Выполнить физический приём ровно один раз по сигналу. | Повторный tick/restore не дублирует атаку и расход. |","docs/technical-specification-bot-scenarios.md",506),
new ScenarioDefinition060("BOS03","BOS",0,"| BOS03 | Завершение атаки и стадия Recovery. | Сохранить окно контригры и фактическую доступность слабой точки. | Высокий интеллект не отключает окно и не ускоряет его произвольно. |","docs/technical-specification-bot-scenarios.md",507),
new ScenarioDefinition060("BOS04","BOS",0,"| BOS04 | Здоровье пересекло порог фазы. | Перейти по авторскому ядру с корректными таймерами и разрешёнными атаками. | Нет задвоенной атаки предыдущей фазы. |","docs/technical-specification-bot-scenarios.md",508),
new ScenarioDefinition060("BOS05","BOS",0,"| BOS05 | Разрушен узел/клапан/опора или доступная цель изменилась. | Пересмотреть разрешённый вариант и геометрию по фактической механике босса. | Нельзя восстановить узел/обойти защиту без правила игры. |","docs/technical-specification-bot-scenarios.md",509),
new ScenarioDefinition060("BOS06","BOS",0,"| BOS06 | Defeated или условие победы миссии. | Остановить атаки, завершить миссионный результат и освободить задачи. | Никаких посмертных повторных наград/волн от повторного события. |","docs/technical-specification-bot-scenarios.md",510),

new ScenarioDefinition060("NPC01","NPC",0,"| NPC01 | Guide | Дать разрешённую подсказку/маршрут; в опасности выполнить доступное защитное поведение. |","docs/technical-specification-bot-scenarios.md",520),
new ScenarioDefinition060("NPC02","NPC",0,"| NPC02 | Survey | Проверить назначенную область и сообщить допустимый результат; не раскрывать всё содержимое карты. |","docs/technical-specification-bot-scenarios.md",521),
new ScenarioDefinition060("NPC03","NPC",0,"| NPC03 | OpenSideDoor | Открыть доступный боковой проход при выполненных условиях; завершить взаимодействие один раз. |","docs/technical-specification-bot-scenarios.md",522),
new ScenarioDefinition060("NPC04","NPC",0,"| NPC04 | Radio | Передать сообщение в пределах реального канала; возраст и источник сохраняются. |","docs/technical-specification-bot-scenarios.md",523),
new ScenarioDefinition060("NPC05","NPC",0,"| NPC05 | Trade | Выполнить разрешённый обмен с конечным Stock; не создавать бесплатную бесконечную добычу. |","docs/technical-specification-bot-scenarios.md",524),
new ScenarioDefinition060("NPC06","NPC",0,"| NPC06 | Repair | Ремонт поддерживаемой цели с расходом/временем; исчезнувшая цель отменяет работу. |","docs/technical-specification-bot-scenarios.md",525),
new ScenarioDefinition060("NPC07","NPC",0,"| NPC07 | Cheer | Реакция и фактический сервисный эффект, если есть; реплика не даёт выдуманный бонус. |","docs/technical-specification-bot-scenarios.md",526),
new ScenarioDefinition060("NPC08","NPC",0,"| NPC08 | Build | Доступная оплаченная постройка с проверкой опор, коллизий и миссии. |","docs/technical-specification-bot-scenarios.md",527),
new ScenarioDefinition060("NPC09","NPC",0,"| NPC09 | Courier | Доставка доступного предмета/задачи; конечный путь, подтверждение результата и отказ. |","docs/technical-specification-bot-scenarios.md",528),
new ScenarioDefinition060("NPC10","NPC",0,"| NPC10 | Escort | Сопровождение по разрешённому пути; ожидание/опасность не вызывают телепортацию. |","docs/technical-specification-bot-scenarios.md",529),
new ScenarioDefinition060("NPC11","NPC",0,"| NPC11 | Supply | Выдача доступного конечного запаса по реальным условиям сервиса. |","docs/technical-specification-bot-scenarios.md",530),
new ScenarioDefinition060("NPC12","NPC",0,"| NPC12 | Medic | Штатные +8 HP другому живому CivilianPilot до catalog max; герой с одним попаданием и воскрешение не поддерживаются. |","docs/technical-specification-bot-scenarios.md",531),
new ScenarioDefinition060("NPC13","NPC",0,"| NPC13 | DisableCamera | Штатный Freeze NervousTurret на 4 с или подавление поддерживаемой trap-опасности по Variant; общий camera/keypad API не реализован. |","docs/technical-specification-bot-scenarios.md",532),
new ScenarioDefinition060("NPC14","NPC",0,"| NPC14 | BuildDecoy | Создать физическую игрушку с реальными стоимостью/подготовкой и одним толчком без урона HP; привлечение врагов не является текущим эффектом. |","docs/technical-specification-bot-scenarios.md",533),
new ScenarioDefinition060("NPC15","NPC",0,"| NPC15 | Нет угроз и заявок. | Осмотр, короткая работа/ожидание по роли; бытовой вариант без помех пути. | Запрос/событие/таймаут переводит к задаче. | 0 |","docs/npc-scenarios-spec.md",54),
new ScenarioDefinition060("NPC16","NPC",0,"| NPC16 | Игрок приблизился впервые или после cooldown. | Короткое приветствие/сервисная подсказка по профилю. | Одна реплика, без циклического повторения при каждом шаге. | 0 |","docs/npc-scenarios-spec.md",55),
new ScenarioDefinition060("NPC17","NPC",1,"| NPC17 | Допустимая заявка на сервис. | Подтвердить принятие, начать существующую подготовку. | Confirmed effect либо конкретный отказ; принятие не равно успеху. | 1 |","docs/npc-scenarios-spec.md",56),
new ScenarioDefinition060("NPC18","NPC",2,"| NPC18 | Новая заявка во время работы. | Сообщить Busy либо поставить ограниченную допустимую очередь. | Очередь истекла/заявитель исчез — отменить, не потратить ресурс. | 2 |","docs/npc-scenarios-spec.md",57),
new ScenarioDefinition060("NPC19","NPC",1,"| NPC19 | Запас/инструмент исчерпан. | Объяснить отказ; при разрешении указать наблюдаемую альтернативу. | Нет бесплатного refill от нового сценария. | 1 |","docs/npc-scenarios-spec.md",58),
new ScenarioDefinition060("NPC20","NPC",0,"| NPC20 | Видимая непосредственная опасность. | Прервать необязательное, отойти/пригнуться разрешённым способом. | Безопасность и повторная валидация предыдущей заявки. | 0 |","docs/npc-scenarios-spec.md",59),
new ScenarioDefinition060("NPC21","NPC",1,"| NPC21 | Случайный splash/обвал без известного виновника. | Испуг и локальный отход; не обвинять случайного участника. | Угроза ушла — спокойная роль. | 1 |","docs/npc-scenarios-spec.md",60),
new ScenarioDefinition060("NPC22","NPC",1,"| NPC22 | Первая наблюдаемая намеренная агрессия конкретного актора. | Персональное предупреждение и безопасная позиция. | Примирение/истечение памяти либо подготовка ответа. | 1 |","docs/npc-scenarios-spec.md",61),
new ScenarioDefinition060("NPC23","NPC",1,"| NPC23 | Повтор той же намеренной агрессии по правилам. | Читаемая штатная самозащита, затем recovery/отход. | Реальный расход; прекращение при потере основания/цели. | 1 |","docs/npc-scenarios-spec.md",62),
new ScenarioDefinition060("NPC24","NPC",2,"| NPC24 | Доступное сообщение/наблюдение об угрозе гражданским. | Передать область, источник, возраст и confidence подходящим адресатам. | Cooldown/TTL и dedup ограничивают тревогу. | 2 |","docs/npc-scenarios-spec.md",63),
new ScenarioDefinition060("NPC25","NPC",0,"| NPC25 | NPC погиб или потерял действительное управление. | Остановить работу/ввод, освободить цели и заявки. | Никакого посмертного сервиса или повторной награды. | 0 |","docs/npc-scenarios-spec.md",64),
new ScenarioDefinition060("NPC26","NPC",1,"| NPC26 | Цель услуги уничтожена/занята/стала невалидной. | Отменить до нового commit, объяснить причину. | Расход, уже подтверждённый executor, не возвращается автоматически. | 1 |","docs/npc-scenarios-spec.md",65),
new ScenarioDefinition060("NPC27","NPC",2,"| NPC27 | Путь к задаче стал непроходимым. | Проверить доступный обход, предупредить, ограничить попытки. | Другой путь либо конечный отказ. | 2 |","docs/npc-scenarios-spec.md",66),
new ScenarioDefinition060("NPC28","NPC",1,"| NPC28 | Управляемая NPC техника критична или путь невозможен. | Штатно выйти при возможности, отойти и вернуться к роли. | Без выдуманного катапультирования/топлива. | 1 |","docs/npc-scenarios-spec.md",67),
new ScenarioDefinition060("NPC29","NPC",1,"| NPC29 | Участник группы погиб. | Допустимая реакция/сообщение/помощь оставшимся. | Не воскрешать и не применять отсутствующее лечение героя. | 1 |","docs/npc-scenarios-spec.md",68),
new ScenarioDefinition060("NPC30","NPC",2,"| NPC30 | Повторная угроза и доступное подходящее укрытие. | Реально подойти с читаемым движением; укрыться по характеру. | Занято/разрушено — новая позиция/отход. | 2 |","docs/npc-scenarios-spec.md",69),
new ScenarioDefinition060("NPC31","NPC",2,"| NPC31 | Укрытие раскрыто или перестало защищать. | Прекратить ожидание; разрешённый отход или телеграф ответа. | Нет скрытого появления/мгновенного выстрела. | 2 |","docs/npc-scenarios-spec.md",70),
new ScenarioDefinition060("NPC32","NPC",2,"| NPC32 | Сопровождаемый остановился/отстаёт. | Ждать на безопасной площадке и дать короткий сигнал. | Сбор либо ограниченный отказ/переназначение. | 2 |","docs/npc-scenarios-spec.md",71),
new ScenarioDefinition060("NPC33","NPC",3,"| NPC33 | Группа разделилась. | Удержать допустимую точку сбора, согласовать видимых участников. | Не тянуть отсутствующих по скрытым координатам. | 3 |","docs/npc-scenarios-spec.md",72),
new ScenarioDefinition060("NPC34","NPC",2,"| NPC34 | Видно подходящее свободное оружие. | Оценить реальный полезный подбор при CanUseItems. | Без захвата зарезервированного/чужого предмета. | 2 |","docs/npc-scenarios-spec.md",73),
new ScenarioDefinition060("NPC35","NPC",2,"| NPC35 | Видна полезная свободная техника. | Посадка по CanDrive и штатным seat guards. | Не вытеснить игрока; другой путь при отказе. | 2 |","docs/npc-scenarios-spec.md",74),
new ScenarioDefinition060("NPC36","NPC",1,"| NPC36 | Тревога прошла и прежняя задача актуальна. | Вернуться к сервису/посту после повторной проверки. | Старый commit не повторить; утраченная задача закрывается. | 1 |","docs/npc-scenarios-spec.md",75),
new ScenarioDefinition060("NPC37","NPC",0,"| NPC37 | Наблюдаемое смешное/успешное событие. | Характерная короткая реакция без блокировки управления/пути. | Cooldown; опасность немедленно меняет приоритет. | 0 |","docs/npc-scenarios-spec.md",76),
new ScenarioDefinition060("NPC38","NPC",2,"| NPC38 | Cautious замечает неопределённую опасность. | Прикрытая позиция и сообщение с неполной уверенностью. | Подтверждение/забывание, без бесконечной паники. | 2 |","docs/npc-scenarios-spec.md",77),
new ScenarioDefinition060("NPC39","NPC",2,"| NPC39 | Opportunist видит допустимую выгоду. | Сравнить сервис/предмет с задачей и риском. | Владение, stock и права сохраняются; полезная альтернатива. | 2 |","docs/npc-scenarios-spec.md",78),
new ScenarioDefinition060("NPC40","NPC",2,"| NPC40 | Mischievous имеет бюджет безопасной шутки. | Только доступная игрушка или безвредная реплика после оценки последствий. | Провал/опасность/миссия рядом — отказ от физической шутки. | 2 |","docs/npc-scenarios-spec.md",79),
new ScenarioDefinition060("NPC41","NPC",1,"| NPC41 | Услуга завершена или сорвана. | Сообщить реальный результат, следующую возможность/ограничение. | Реплика не выдаёт повторный эффект. | 1 |","docs/npc-scenarios-spec.md",80),
new ScenarioDefinition060("NPC42","NPC",0,"| NPC42 | Загрузка общего сохранения. | Restore памяти/экономики; безопасная повторная валидация незавершённой задачи. | Committed эффект не повторяется; опасный cover/work возобновляется только по согласованной policy. | 0 |","docs/npc-scenarios-spec.md",81),
new ScenarioDefinition060("NPC43","NPC",2,"| NPC43 | Guide | Группа потеряла направление → выбрать достижимую safe point → показать/вести. | Прибытие или адресный отказ маршрута. | 2 |","docs/npc-scenarios-spec.md",89),
new ScenarioDefinition060("NPC44","NPC",2,"| NPC44 | Guide | Опора/проход разрушены → остановиться → предупредить → предложить проверенный обход. | Новый путь либо конечная невозможность. | 2 |","docs/npc-scenarios-spec.md",90),
new ScenarioDefinition060("NPC45","NPC",3,"| NPC45 | Guide | Отставшие участники → точка сбора → ограниченное ожидание и сигнал. | Сбор/таймаут; не увести обязательную миссию. | 3 |","docs/npc-scenarios-spec.md",91),
new ScenarioDefinition060("NPC46","NPC",1,"| NPC46 | Survey | Запрос осмотра → сообщить видимый предмет/угрозу. | Один отчёт с TTL и confidence. | 1 |","docs/npc-scenarios-spec.md",92),
new ScenarioDefinition060("NPC47","NPC",2,"| NPC47 | Survey | Отмеченный предмет занят/уничтожен → отозвать отметку → наблюдаемая альтернатива. | Новый отчёт либо честное отсутствие данных. | 2 |","docs/npc-scenarios-spec.md",93),
new ScenarioDefinition060("NPC48","NPC",3,"| NPC48 | Survey | Видна опасная комбинация бочки/опоры/укрытия → объяснить риск. | Устранено/утрачено наблюдение; прогноз ограничен. | 3 |","docs/npc-scenarios-spec.md",94),
new ScenarioDefinition060("NPC49","NPC",1,"| NPC49 | OpenSideDoor | Запрошен поддерживаемый боковой проход → подойти → подготовить → штатно открыть. | Подтверждённая клетка прохода. | 1 |","docs/npc-scenarios-spec.md",95),
new ScenarioDefinition060("NPC50","NPC",2,"| NPC50 | OpenSideDoor | Обстрел во время работы → остановить подготовку → безопасный отход. | Повторная валидация/отмена без второго commit. | 2 |","docs/npc-scenarios-spec.md",96),
new ScenarioDefinition060("NPC51","NPC",3,"| NPC51 | OpenSideDoor | Несколько заявок одной двери → одна работа → общий результат. | Один расход/эффект; другие заявки связаны с результатом. | 3 |","docs/npc-scenarios-spec.md",97),
new ScenarioDefinition060("NPC52","NPC",1,"| NPC52 | Radio | Увидена угроза → предупредить доступных NPC по реальному каналу. | Доставка/cooldown/нехватка stock. | 1 |","docs/npc-scenarios-spec.md",98),
new ScenarioDefinition060("NPC53","NPC",3,"| NPC53 | Radio | Эвакуация/сбор → известное направление и сигнал потерявшим строй. | Сбор либо отмена; нет глобальной карты. | 3 |","docs/npc-scenarios-spec.md",99),
new ScenarioDefinition060("NPC54","NPC",2,"| NPC54 | Radio | Несколько сообщений об одной угрозе → объединить и не повторять старую тревогу. | Истёк TTL/появился новый сигнал. | 2 |","docs/npc-scenarios-spec.md",100),
new ScenarioDefinition060("NPC55","NPC",1,"| NPC55 | Trade | Предложено рабочее подобранное оружие → валидный обмен → конечный товар. | Передача или штатный pickup в мире при сорванной выдаче. | 1 |","docs/npc-scenarios-spec.md",101),
new ScenarioDefinition060("NPC56","NPC",2,"| NPC56 | Trade | Прилавок под огнём → прекратить обслуживание → сохранить допустимое предложение/отойти. | Безопасно — новая проверка; иначе отмена. | 2 |","docs/npc-scenarios-spec.md",102),
new ScenarioDefinition060("NPC57","NPC",3,"| NPC57 | Trade | Два клиента на последний товар → один резерв → штатный обмен. | Commit/освобождение; нельзя продать два экземпляра. | 3 |","docs/npc-scenarios-spec.md",103),
new ScenarioDefinition060("NPC58","NPC",1,"| NPC58 | Repair | Видна повреждённая живая техника → подготовка → +35 HP по правилам. | Цель уничтожена/запас исчерпан — отказ. | 1 |","docs/npc-scenarios-spec.md",104),
new ScenarioDefinition060("NPC59","NPC",1,"| NPC59 | Repair | Повреждено деревянное укрытие → доступная ремонтная работа. | Подтверждён ремонт/клетка уничтожена. | 1 |","docs/npc-scenarios-spec.md",105),
new ScenarioDefinition060("NPC60","NPC",3,"| NPC60 | Repair | Несколько targets → оценить пользу группе, доступность и риск → один ремонт. | Смена цели при опасности с корректной отменой. | 3 |","docs/npc-scenarios-spec.md",106),
new ScenarioDefinition060("NPC61","NPC",0,"| NPC61 | Cheer | Видимое успешное завершение эпизода → короткое поздравление. | Cooldown; без выдуманного buff. | 0 |","docs/npc-scenarios-spec.md",107),
new ScenarioDefinition060("NPC62","NPC",1,"| NPC62 | Cheer | Наблюдаемые ошибки игрока → поддерживающая реплика без помех. | Ограничение повторов и отсутствие насмешливого спама. | 1 |","docs/npc-scenarios-spec.md",108),
new ScenarioDefinition060("NPC63","NPC",1,"| NPC63 | Cheer | Тревога во время выступления → прервать → отойти. | Спокойствие; старое выступление не обязано возобновляться. | 1 |","docs/npc-scenarios-spec.md",109),
new ScenarioDefinition060("NPC64","NPC",2,"| NPC64 | Build | Нужна разрешённая защита → SafeCell/stock → подготовка → штатная постройка. | Реальная клетка/конкретный отказ. | 2 |","docs/npc-scenarios-spec.md",110),
new ScenarioDefinition060("NPC65","NPC",2,"| NPC65 | Build | Тело/машина вошли в footprint → остановить commit → другая допустимая площадка. | Безопасное размещение или отмена. | 2 |","docs/npc-scenarios-spec.md",111),
new ScenarioDefinition060("NPC66","NPC",3,"| NPC66 | Build | Баррикада разрушена → проверить запас и пользу замены → новая оплаченная работа. | Не бесконечная бесплатная перестройка. | 3 |","docs/npc-scenarios-spec.md",112),
new ScenarioDefinition060("NPC67","NPC",1,"| NPC67 | Courier | Заказ доставки → реальный путь → конечная выдача один раз. | Реальный pickup/receipt, не обещание физической посылки. | 1 |","docs/npc-scenarios-spec.md",113),
new ScenarioDefinition060("NPC68","NPC",2,"| NPC68 | Courier | Путь стал опасен → безопасная остановка/сообщение → проверенный обход. | Доставка или ограниченный отказ. | 2 |","docs/npc-scenarios-spec.md",114),
new ScenarioDefinition060("NPC69","NPC",3,"| NPC69 | Courier | Получатель ушёл/сменился → допустимое переназначение с подтверждением. | Передача/истечение; нельзя выдать двум людям. | 3 |","docs/npc-scenarios-spec.md",115),
new ScenarioDefinition060("NPC70","NPC",1,"| NPC70 | Escort | Начало сопровождения → собрать видимых невраждебных гражданских → путь. | Безопасная точка/отказ. | 1 |","docs/npc-scenarios-spec.md",116),
new ScenarioDefinition060("NPC71","NPC",2,"| NPC71 | Escort | Отставший/паника → остановить строй → дождаться и предупредить. | Сбор/таймаут с известными участниками. | 2 |","docs/npc-scenarios-spec.md",117),
new ScenarioDefinition060("NPC72","NPC",3,"| NPC72 | Escort | Узкий или разрушенный маршрут → безопасное ожидание → очередь/помощь/обход. | Проход группы либо конечная невозможность. | 3 |","docs/npc-scenarios-spec.md",118),
new ScenarioDefinition060("NPC73","NPC",1,"| NPC73 | Supply | Допустимый запрос → один конечный pickup типа TradeWeapon. | Подтверждённая выдача/нет запаса. | 1 |","docs/npc-scenarios-spec.md",119),
new ScenarioDefinition060("NPC74","NPC",3,"| NPC74 | Supply | Несколько нуждающихся → явный приоритет/заказ → один ресурс нужному получателю. | Передача либо предмет в мире по правилам. | 3 |","docs/npc-scenarios-spec.md",120),
new ScenarioDefinition060("NPC75","NPC",1,"| NPC75 | Supply | Запас исчерпан → объяснить → указать только наблюдаемую альтернативу. | Отчёт/нет источника, без refill. | 1 |","docs/npc-scenarios-spec.md",121),
new ScenarioDefinition060("NPC76","NPC",1,"| NPC76 | Medic | Ранен другой живой CivilianPilot → подготовка → +8 HP до max. | Поддерживаемый эффект или отказ. | 1 |","docs/npc-scenarios-spec.md",122),
new ScenarioDefinition060("NPC77","NPC",3,"| NPC77 | Medic | Несколько раненых гражданских → сортировка срочности/риска/доступности. | Помощь одному или смена невалидной цели. | 3 |","docs/npc-scenarios-spec.md",123),
new ScenarioDefinition060("NPC78","NPC",2,"| NPC78 | Medic | Обстрел во время помощи → отмена → безопасный отход с новым планом. | Повторно валидная помощь/отказ, без лечения героя. | 2 |","docs/npc-scenarios-spec.md",124),
new ScenarioDefinition060("NPC79","NPC",1,"| NPC79 | DisableCamera | Поддерживаемая NervousTurret → подготовка → Freeze 4 с. | Реальная временная остановка/сорвано. | 1 |","docs/npc-scenarios-spec.md",125),
new ScenarioDefinition060("NPC80","NPC",2,"| NPC80 | DisableCamera | Trap-вариант и поддерживаемый hazard → отключение. | Фактический suppressed state либо CapabilityMissing. | 2 |","docs/npc-scenarios-spec.md",126),
new ScenarioDefinition060("NPC81","NPC",3,"| NPC81 | DisableCamera | Окно отключения заканчивается → предупредить → ограничить новый вход в зону. | Безопасный переход/уход; не выдуманный camera API. | 3 |","docs/npc-scenarios-spec.md",127),
new ScenarioDefinition060("NPC82","NPC",2,"| NPC82 | BuildDecoy | Есть бюджет и безопасное место → видимая сборка/взвод игрушки. | Физическая игрушка/отмена, реальный расход. | 2 |","docs/npc-scenarios-spec.md",128),
new ScenarioDefinition060("NPC83","NPC",1,"| NPC83 | BuildDecoy | Игрушка обнаружена/прострелена → нейтрализация по executor. | Spent без повторного срабатывания. | 1 |","docs/npc-scenarios-spec.md",129),
new ScenarioDefinition060("NPC84","NPC",2,"| NPC84 | BuildDecoy | Рядом провал/огонь/тесная группа → отказ физической шутки → реплика/другая площадка. | Безопасный альтернативный сценарий. | 2 |","docs/npc-scenarios-spec.md",130),
};

        /// <summary>
        /// This initializer has to stay after the rows declaration. C# runs static field
        /// initializers in the order they appear in the source, so rows is filled before Build
        /// reads it. If this line were moved above rows, Build would loop over a null array and
        /// throw. Class initialization would then fail, and both Rows and Require would become
        /// unusable.
        /// </summary>
        private static readonly Dictionary<string, ScenarioDefinition060> byId = Build();
    }
}
