globals
    integer g_integer_1 = 31
    constant real g_real_2 = .5
endglobals

// Вызовов: 2
function func_1 takes unit p_unit_1 returns nothing
    local integer l_integer_1 = 'hfoo'
    set g_integer_1 = - g_integer_1 + l_integer_1
    if (g_integer_1 > 16) then
        call DisplayTextToPlayer(Player(0), 0, 0, "Hi")
    endif
endfunction

// Вызовов: 1
function func_2 takes integer p_integer_1 returns integer
    return p_integer_1
endfunction

// Вызовов: 0
function main takes nothing returns nothing
    local integer l_integer_1 = func_2(3)
    call func_1(null)
    call ExecuteFunc("func_1")
endfunction
