/*
 * Supplies bilingual bot quips and voice cue ids for each faction and context pair, and picks one
 * while steering away from recent repeats. BotQuipCatalog fills four-line groups in its static
 * constructor, keyed by faction*10+context, and Choose scores each line by its position in an
 * actor history and a shared history. Choose only reads those BotQuipHistory objects; recording
 * the chosen Id with Remember is left to the caller. BotVoiceCueCatalog keeps three cue ids per
 * pair, and TryChoose resolves them through Syvotix.Audio.ActorVoiceCatalog, avoiding the previous
 * cue when another one resolves.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Syvotix
{
/// <summary>
/// One quip in both languages, with an Id unique within BotQuipCatalog; Text returns Russian when
/// the flag is true and English otherwise.
/// </summary>
public readonly struct BotQuipLine
{
    public readonly int Id;
    public readonly string Russian;
    public readonly string English;
    public BotQuipLine(int id,string ru,string en){Id=id;Russian=ru;English=en;}
    public string Text(bool russian)=>russian?Russian:English;
}
/// <summary>
/// Bounded list of recently used line ids, oldest first and without duplicates, which
/// BotQuipCatalog.Choose reads to penalise repeats.
/// </summary>
public sealed class BotQuipHistory
{
    readonly int capacity;
    readonly List<int> recent=new List<int>();
    /// <summary>
    /// Capacity is clamped to at least 1, so zero or a negative value still keeps the newest id.
    /// </summary>
    public BotQuipHistory(int capacity=8){this.capacity=Mathf.Max(1,capacity);}
    public int LastId => recent.Count==0?-1:recent[recent.Count-1];
    /// <summary>
    /// Gives 0 for an id not in the list and otherwise its 1-based position from the oldest, so
    /// newer ids score higher: with recent [5, 9, 12], Recency(12) is 3, Recency(5) is 1 and
    /// Recency(7) is 0.
    /// </summary>
    public int Recency(int id){int i=recent.IndexOf(id);return i<0?0:i+1;}
    /// <summary>
    /// Moves an existing id to the newest end instead of adding a second copy, then drops the
    /// oldest when over capacity: with capacity 2 and [5, 9], Remember(5) gives [9, 5], and then
    /// Remember(12) gives [5, 12].
    /// </summary>
    public void Remember(int id){recent.Remove(id);recent.Add(id);if(recent.Count>capacity)recent.RemoveAt(0);}
    public void Clear()=>recent.Clear();
}
public static class BotQuipCatalog
{
    /// <summary>
    /// Maps Key(faction, context) to that pair's four lines; filled only by the static constructor.
    /// </summary>
    static readonly Dictionary<int,BotQuipLine[]> lines=new Dictionary<int,BotQuipLine[]>();
    /// <summary>
    /// Sums the group lengths on every read; each group holds four lines, so the thirty groups
    /// registered below give 120.
    /// </summary>
    public static int Count { get { int n=0;foreach(var g in lines.Values)n+=g.Length;return n; } }
    /// <summary>
    /// Registers one group per faction and context, each Add taking four Russian-then-English
    /// string pairs; a pair not registered here makes For and Choose throw KeyNotFoundException
    /// from the dictionary lookup.
    /// </summary>
    static BotQuipCatalog()
    {
        Add(BotFaction.Hostile,BotQuipContext.WeaponSpotted,
            "О, аргумент покрупнее!","Oh, a bigger argument!","Сейчас обновлю своё мнение.","Time to upgrade my opinion.",
            "Это лежит без присмотра. Ошибка!","Unattended equipment. A mistake!","Кажется, мне выписали премию.","Looks like I got a bonus.");
        Add(BotFaction.Allied,BotQuipContext.WeaponSpotted,
            "Находка! Сначала я, потом салют.","Found it! Me first, fireworks later.","Там решение нашей проблемы.","Our problem's solution is over there.",
            "Возьму. Для убедительности.","I'll take it. For emphasis.","Ничейное? Уже наше.","Nobody's? It's ours now.");
        Add(BotFaction.Neutral,BotQuipContext.WeaponSpotted,
            "Кто-то забыл зонтик. Тяжёлый.","Someone left an umbrella. A heavy one.","Находки возврату не подлежат!","Finders keepers!",
            "У меня тоже есть право на аргументы.","I'm entitled to an argument too.","Бесплатно? Беру два. Тут один?","Free? I'll take two. Only one here?");
        Add(BotFaction.Hostile,BotQuipContext.WeaponAcquired,
            "Теперь спор будет громче.","This argument just got louder.","Гарантия до первого выстрела!","Warranty expires on the first shot!",
            "Обновление установлено. Беги.","Upgrade installed. Run.","Я поднял ставки. И эту штуку.","I raised the stakes. And this thing.");
        Add(BotFaction.Allied,BotQuipContext.WeaponAcquired,
            "План Б теперь с отдачей.","Plan B has recoil now.","Не трофей. Рабочий инструмент!","Not a trophy. A work tool!",
            "Принёс убедительное дополнение.","Brought a convincing addition.","Теперь у нас громкая дипломатия.","We've got loud diplomacy now.");
        Add(BotFaction.Neutral,BotQuipContext.WeaponAcquired,
            "Для ремонта. Очень общего.","For repairs. Very general repairs.","Это строго для самообороны!","Strictly for self-defense!",
            "Сдача будет патронами.","Your change will be in bullets.","Инструкцию прочитаю после.","I'll read the manual afterward.");
        Add(BotFaction.Hostile,BotQuipContext.EquipmentBoarded,
            "Теперь я занимаю две парковки.","Now I take up two parking spaces.","Дверь закрыта. Спор продолжается.","Door closed. Argument continues.",
            "Кресло начальника нашлось!","Found the boss's chair!","Куда жать? А, вот куда стрелять.","Where do I press? Oh, where to shoot.");
        Add(BotFaction.Allied,BotQuipContext.EquipmentBoarded,
            "Подвезти? К победе только.","Need a lift? Victory route only.","Пристегни шутки, едем!","Buckle up those jokes, let's go!",
            "Взял транспорт. Тормоза потом.","Got transport. Brakes later.","Это наш семейный танк теперь.","It's our family tank now.");
        Add(BotFaction.Neutral,BotQuipContext.EquipmentBoarded,
            "Я только за хлебом!","I'm just going out for bread!","Личный транспорт. Общая паника.","Private transport. Public panic.",
            "Моя страховка это видела?","Did my insurance see this?","В салоне не взрывать!","No explosions in the cabin!");
        Add(BotFaction.Hostile,BotQuipContext.Attack,
            "Проверка прочности начинается!","Durability test starts now!","Не стой. Так даже интереснее.","Keep moving. It's more interesting.",
            "Сейчас будет громкое мнение.","Here comes a loud opinion.","Твоя очередь получать новости.","Your turn to receive the news.");
        Add(BotFaction.Allied,BotQuipContext.Attack,
            "Огонь! Но не по страховке.","Fire! But not at the insurance.","Прикрываю. Шутки тоже.","Covering you. And the jokes.",
            "Сейчас расчистим проход.","Let's clear a path.","План есть. Громкий.","I've got a plan. A loud one.");
        Add(BotFaction.Neutral,BotQuipContext.Attack,
            "Я просил не трогать забор!","I asked you to leave the fence alone!","Это местная форма жалобы.","This is the local complaint form.",
            "Кто тут испортил выходной?!","Who ruined my day off?!","У нас тут тихий район был!","This used to be a quiet neighborhood!");
        Add(BotFaction.Hostile,BotQuipContext.Ambush,
            "Сюрприз! Чек не прилагается.","Surprise! No receipt included.","Я здесь раньше тебя приехал.","I got here before you.",
            "Засада оформлена без очереди.","Ambush service, no waiting line.","Привет из-за угла!","Hello from around the corner!");
        Add(BotFaction.Allied,BotQuipContext.Ambush,
            "Подарок им. Бантик убрал.","A gift for them. Removed the ribbon.","Тихо. Сейчас удивим.","Quiet. We're about to surprise them.",
            "Куст работает на нас.","The bush works for us.","Обойдём и объясним поближе.","Let's flank them and explain closer.");
        Add(BotFaction.Neutral,BotQuipContext.Ambush,
            "За сараем тоже жильцы есть!","People live behind the shed too!","Куст не пуст. Куст возмущён.","Bush occupied. Bush offended.",
            "Внезапная проверка соседей!","Surprise neighborhood inspection!","Я не прятался. Ждал компенсацию.","Wasn't hiding. Waiting for compensation.");
        Add(BotFaction.Hostile,BotQuipContext.Retreat,
            "Это не бегство. Смена адреса!","Not fleeing. Changing my address!","Вернусь с усиленным мнением.","I'll return with a stronger opinion.",
            "Победа требует обходного пути.","Victory requires a scenic route.","Пауза! Я забыл подкрепление.","Pause! I forgot the reinforcements.");
        Add(BotFaction.Allied,BotQuipContext.Retreat,
            "Отойдём. Подберём слова и патроны.","Fall back. Find words and bullets.","План Б: живыми к плану В.","Plan B: survive to see plan C.",
            "Перегруппирую ноги!","Regrouping my legs!","Назад, там обзор честнее.","Back up, the view's fairer there.");
        Add(BotFaction.Neutral,BotQuipContext.Retreat,
            "Я вообще-то домой шёл!","I was going home anyway!","Моя храбрость закончилась раньше.","My courage ran out first.",
            "Жалобу подам из безопасного места.","I'll file a complaint somewhere safe.","Перенесу возмущение за угол.","Moving my outrage around the corner.");
        Add(BotFaction.Hostile,BotQuipContext.Rally,
            "Собрались! Он ещё не устал!","Gather up! They're not tired yet!","Один шумит, второй обходит!","One makes noise, one goes around!",
            "Подмога, пора портить планы!","Reinforcements, time to ruin plans!","Коллеги, у нас общий раздражитель.","Colleagues, we have a shared nuisance.");
        Add(BotFaction.Allied,BotQuipContext.Rally,
            "Команда, впереди весело. Осторожно.","Squad, fun ahead. Carefully.","Держимся рядом. Без очереди в ад.","Stick together. Skip the queue to doom.",
            "Я отвлеку. Вы сделайте красиво.","I'll distract them. You make it stylish.","Прикрываем друг друга и выход.","Cover each other and the exit.");
        Add(BotFaction.Neutral,BotQuipContext.Rally,
            "Соседи! Тут опять спасают мир!","Neighbors! World-saving again!","Коллективная жалоба с доставкой!","Group complaint, personally delivered!",
            "Кто за наш сарай? Все сюда!","Who's for our shed? Over here!","Собрание жильцов. Срочное!","Residents' meeting. Urgent!");
        Add(BotFaction.Hostile,BotQuipContext.AllyDown,
            "Так, премию делим на меньшее число.","Right, fewer people sharing the bonus.","Коллега вышел из чата. Серьёзно.","Colleague left the chat. Seriously.",
            "Нам нужен новый план и новый коллега.","We need a new plan and a new colleague.","Не отвлекаться. Потом напишем отзыв.","Stay focused. We'll leave a review later.");
        Add(BotFaction.Allied,BotQuipContext.AllyDown,
            "Держись! Найдём тебе новый вход.","Hang on! We'll find you a new entrance.","Они празднуют? Рано включили музыку.","They're celebrating? Music started early.",
            "Напарник, это не время для отпуска.","Teammate, this is no time for vacation.","Подберём друга. И сдачу дадим.","We'll pick up our friend. And pay them back.");
        Add(BotFaction.Neutral,BotQuipContext.AllyDown,
            "Вот поэтому я за тихий район.","This is why I wanted a quiet neighborhood.","Ой. Собрание переносится за стену.","Oops. Meeting moved behind the wall.",
            "Звонить соседям или страховщику?","Call the neighbors or the insurer?","Кто обещал безопасный праздник?","Who promised a safe celebration?");
        Add(BotFaction.Hostile,BotQuipContext.Rescue,
            "Подкрепление доставили без коробки.","Reinforcements delivered unboxed.","Новый коллега. Старые неприятности.","New colleague. Same old trouble.",
            "Выходи, смена уже началась!","Come out, the shift has started!","Нас стало больше. Им стало хуже.","More of us. Worse for them.");
        Add(BotFaction.Allied,BotQuipContext.Rescue,
            "Выходи! Геройство снаружи.","Come out! Heroics are outside.","Привет! Перерыв закончился.","Hello! Break time is over.",
            "Спасён? Отлично, теперь прикрывай.","Rescued? Great, now cover us.","С доставкой в бой. Без упаковки.","Delivered to battle. No packaging.");
        Add(BotFaction.Neutral,BotQuipContext.Rescue,
            "Пожалуйста. За забор потом платите.","You're welcome. Pay for the fence later.","Вы свободны. Мой сарай тоже освободите.","You're free. Free my shed too.",
            "На выходе не ломать дверь!","Don't break the door on your way out!","Я помог. Квитанция будет позже.","I helped. Invoice comes later.");
        Add(BotFaction.Hostile,BotQuipContext.Victory,
            "Кто заказывал поражение с доставкой?","Who ordered defeat with delivery?","Победа! Я даже инструкцию не читал.","Victory! Didn't even read the manual.",
            "Скриншот! Пока они не вернулись.","Screenshot! Before they come back.","Мы лучшие. На этой минуте точно.","We're the best. This minute, at least.");
        Add(BotFaction.Allied,BotQuipContext.Victory,
            "Готово! Почти всё вокруг тоже.","Done! So is almost everything around us.","Победа. Счёт за ремонт не наш.","Victory. Repair bill isn't ours.",
            "Хорошая работа. Вертолёт ещё цел?","Good work. Helicopter still intact?","Портал закрыт. Аплодисменты открыты.","Portal closed. Applause open.");
        Add(BotFaction.Neutral,BotQuipContext.Victory,
            "Победили? Убирать кто будет?","Won? Who's cleaning up?","Тихо стало. Подозрительно хорошо.","It's quiet. Suspiciously nice.",
            "Район спасён. Забор не совсем.","Neighborhood saved. Fence, less so.","Можно опять просто за хлебом?","Can I just go out for bread again?");
    }
    static int Key(BotFaction faction,BotQuipContext context)
    {
        // Undefined enum values, such as an arbitrary integer cast to BotFaction, are rejected
        // before they can form a key.
        if(!System.Enum.IsDefined(typeof(BotFaction),faction))throw new System.ArgumentOutOfRangeException(nameof(faction));
        if(!System.Enum.IsDefined(typeof(BotQuipContext),context))throw new System.ArgumentOutOfRangeException(nameof(context));
        // Packs the pair into one int, e.g. faction 1 and context 2 give 12; if a context value
        // were 10 or more, two pairs could share a key, and Add would then throw on the duplicate.
        return (int)faction*10+(int)context;
    }
    static void Add(BotFaction faction,BotQuipContext context,params string[] pairs)
    {
        // Requires exactly eight strings, read as pairs: even indexes are Russian, odd indexes the
        // matching English.
        if(pairs.Length!=8)throw new System.ArgumentException("Each context requires four bilingual variants.");
        var key=Key(faction,context);var group=new BotQuipLine[4];
        // Line ids are key*4 plus the slot, so key 12 yields ids 48 to 51, and distinct keys never
        // share an id.
        for(var i=0;i<4;i++)group[i]=new BotQuipLine(key*4+i,pairs[i*2],pairs[i*2+1]);
        // Dictionary.Add throws on a repeated key, so registering the same pair twice fails the
        // static constructor.
        lines.Add(key,group);
    }
    /// <summary>
    /// Wraps the stored array read-only, so callers cannot replace lines in the shared group.
    /// </summary>
    public static IReadOnlyList<BotQuipLine> For(BotFaction faction,BotQuipContext context) => System.Array.AsReadOnly(lines[Key(faction,context)]);
    /// <summary>Deterministic when randomIndex is injected; avoids immediate repeats for the actor or nearby listeners.</summary>
    public static BotQuipLine Choose(BotFaction faction,BotQuipContext context,BotQuipHistory actorHistory,BotQuipHistory globalHistory,System.Func<int,int> randomIndex=null)
    {
        // Key validates the enum values first; a defined pair with no group throws
        // KeyNotFoundException here.
        var group=lines[Key(faction,context)];
        // The injected function receives the group size and must return an index in [0, size);
        // without it, Unity's integer Random.Range gives one in that range, and any other value
        // throws.
        var start=randomIndex==null?Random.Range(0,group.Length):randomIndex(group.Length);if(start<0||start>=group.Length)throw new System.ArgumentOutOfRangeException(nameof(randomIndex));
        // Starting from int.MaxValue lets the first candidate always take the lead; later
        // candidates replace it only with a strictly lower score, so ties go to the line reached
        // first from start.
        var bestIndex=start;var bestScore=int.MaxValue;
        for(var offset=0;offset<group.Length;offset++)
        {
            // Walks every line once, wrapping around: with start 2 in a four-line group, the order
            // is 2, 3, 0, 1.
            var index=(start+offset)%group.Length;var id=group[index].Id;
            // Actor recency weighs ten times as much as shared recency, and a null history counts
            // as 0; a line absent from both histories scores 0, the lowest possible.
            var score=(actorHistory?.Recency(id)??0)*10+(globalHistory?.Recency(id)??0);
            // The actor's own last line gets +1000; with the default capacity of 8 in both
            // histories, no other line can score above 8*10+8 = 88, so that line is not repeated
            // back to back.
            if(actorHistory?.LastId==id)score+=1000;
            if(score<bestScore){bestIndex=index;bestScore=score;}
        }
        return group[bestIndex];
    }
}

/// <summary>
/// Voice cue ids per faction and context, resolved against the audio catalog when a bot speaks.
/// </summary>
public static class BotVoiceCueCatalog
{
    /// <summary>
    /// Three cue ids per registered pair, keyed by the same faction*10+context scheme as
    /// BotQuipCatalog.
    /// </summary>
    static readonly Dictionary<int,string[]> groups=new Dictionary<int,string[]>();
    /// <summary>
    /// One shared generator for TryChoose's start index; unlike BotQuipCatalog.Choose, the choice
    /// cannot be injected.
    /// </summary>
    static readonly System.Random random=new System.Random();
    /// <summary>
    /// Builds npc cue ids: N("e04_a", "warning") gives vo.npc.npc_e04_a.warning.01, and the intent
    /// defaults to deescalate.
    /// </summary>
    static string N(string id,string intent="deescalate")=>"vo.npc.npc_"+id+"."+intent+".01";
    /// <summary>
    /// Builds enemy cue ids with intent gloat by default: E("e02_2", "panic") gives
    /// vo.enemy.e02_2.panic.01.
    /// </summary>
    static string E(string id,string intent="gloat")=>"vo.enemy."+id+"."+intent+".01";
    static int Key(BotFaction faction,BotQuipContext context)
    {
        // Throws one ArgumentOutOfRangeException without naming which argument was undefined.
        if(!System.Enum.IsDefined(typeof(BotFaction),faction)||!System.Enum.IsDefined(typeof(BotQuipContext),context))throw new System.ArgumentOutOfRangeException();
        return (int)faction*10+(int)context;
    }
    /// <summary>
    /// Stores the id array as given; Dictionary.Add throws if a pair is registered twice.
    /// </summary>
    static void Add(BotFaction faction,BotQuipContext context,params string[] ids){ groups.Add(Key(faction,context),ids); }
    /// <summary>
    /// Hostile pairs use enemy ids, and Allied and Neutral pairs use npc ids; several ids recur
    /// across contexts, such as the medic cue in AllyDown and Rescue.
    /// </summary>
    static BotVoiceCueCatalog()
    {
        Add(BotFaction.Allied,BotQuipContext.WeaponSpotted,N("e06_b"),N("e16_a"),N("e22_b"));
        Add(BotFaction.Allied,BotQuipContext.WeaponAcquired,N("e06_a"),N("e06_b"),N("e21_a"));
        Add(BotFaction.Allied,BotQuipContext.EquipmentBoarded,N("mechanic"),N("e10_a"),N("e11_a"));
        Add(BotFaction.Allied,BotQuipContext.Attack,N("e04_a","warning"),N("e13_b"),N("e21_a"));
        Add(BotFaction.Allied,BotQuipContext.Ambush,N("e22_a","warning"),N("e17_b"),N("e08_b"));
        Add(BotFaction.Allied,BotQuipContext.Retreat,N("e08_b","warning"),N("e20_b"),N("e11_b","warning"));
        Add(BotFaction.Allied,BotQuipContext.Rally,N("e13_b"),N("e08_b"),N("e21_a"));
        Add(BotFaction.Allied,BotQuipContext.AllyDown,N("medic"),N("e18_b"),N("e20_b"));
        Add(BotFaction.Allied,BotQuipContext.Rescue,N("e13_a"),N("e18_b"),N("medic"));
        Add(BotFaction.Allied,BotQuipContext.Victory,N("e01_b"),N("e04_a"),N("e02_b"));
        Add(BotFaction.Hostile,BotQuipContext.WeaponSpotted,E("e13_8"),E("e05_1"),E("e19_8"));
        Add(BotFaction.Hostile,BotQuipContext.WeaponAcquired,E("e05_1"),E("e19_8"),E("e17_5"));
        Add(BotFaction.Hostile,BotQuipContext.EquipmentBoarded,E("e03_8"),E("e05_5"),E("e11_8"));
        Add(BotFaction.Hostile,BotQuipContext.Attack,E("e17_5"),E("e19_8"),E("e13_1"));
        Add(BotFaction.Hostile,BotQuipContext.Ambush,E("e13_8"),E("e05_3"),E("e07_8"));
        Add(BotFaction.Hostile,BotQuipContext.Retreat,E("e02_2","panic"),E("e09_1","panic"),E("e17_5","panic"));
        Add(BotFaction.Hostile,BotQuipContext.Rally,E("e13_1"),E("e13_2"),E("e16_3"));
        Add(BotFaction.Hostile,BotQuipContext.AllyDown,E("e17_5","panic"),E("e02_2","panic"),E("e13_3","panic"));
        Add(BotFaction.Hostile,BotQuipContext.Rescue,E("e13_7"),E("e01_8"),E("e02_8"));
        Add(BotFaction.Hostile,BotQuipContext.Victory,E("e02_2"),E("e09_1"),E("e17_5"));
        Add(BotFaction.Neutral,BotQuipContext.WeaponSpotted,N("e06_b"),N("e16_a"),N("e19_b","warning"));
        Add(BotFaction.Neutral,BotQuipContext.WeaponAcquired,N("e06_b","warning"),N("e11_b","warning"),N("medic","warning"));
        Add(BotFaction.Neutral,BotQuipContext.EquipmentBoarded,N("mechanic"),N("e10_a","warning"),N("e11_a"));
        Add(BotFaction.Neutral,BotQuipContext.Attack,N("e04_a","warning"),N("e12_a","warning"),N("medic","warning"));
        Add(BotFaction.Neutral,BotQuipContext.Ambush,N("e22_a","warning"),N("e17_b","warning"),N("e19_a"));
        Add(BotFaction.Neutral,BotQuipContext.Retreat,N("e08_b","warning"),N("e11_b","warning"),N("e20_b"));
        Add(BotFaction.Neutral,BotQuipContext.Rally,N("radio","warning"),N("e08_b"),N("e20_a"));
        Add(BotFaction.Neutral,BotQuipContext.AllyDown,N("medic"),N("e20_b","warning"),N("e18_b"));
        Add(BotFaction.Neutral,BotQuipContext.Rescue,N("medic"),N("courier"),N("e18_b"));
        Add(BotFaction.Neutral,BotQuipContext.Victory,N("e01_b"),N("e11_b"),N("e21_b"));
    }
    /// <summary>
    /// Read-only view of the registered ids; an unregistered pair throws KeyNotFoundException.
    /// </summary>
    public static IReadOnlyList<string> For(BotFaction faction,BotQuipContext context)=>System.Array.AsReadOnly(groups[Key(faction,context)]);
    public static bool TryChoose(BotFaction faction,BotQuipContext context,string entityId,string previous,out Syvotix.Audio.ActorVoiceRecord record)
    {
        // Only hostile Victory and hostile Retreat set an intent; for those, the entity's own
        // gloat or panic record is tried through TryFind before the shared cue list.
        var intent=faction==BotFaction.Hostile&&context==BotQuipContext.Victory?"gloat":faction==BotFaction.Hostile&&context==BotQuipContext.Retreat?"panic":null;
        if(intent!=null&&Syvotix.Audio.ActorVoiceCatalog.TryFind(entityId,intent,out record))return true;
        // The scan starts at a random cue so that equal candidates rotate between calls.
        var events=groups[Key(faction,context)];var start=random.Next(events.Length);
        // The first pass skips the previous cue and the second allows it, so a group whose only
        // resolvable cue is the previous one still returns it; with cues [a, b, c], start 1 and
        // previous b, pass one tries c then a, and pass two tries b, c, a.
        for(var pass=0;pass<2;pass++)for(var i=0;i<events.Length;i++)
        {var id=events[(start+i)%events.Length];if(pass==0&&id==previous)continue;if(Syvotix.Audio.ActorVoiceCatalog.TryEvent(id,out record))return true;}
        // Reached only when no cue in the group resolves; record is null and the caller gets
        // false.
        record=null;return false;
    }
}
}
